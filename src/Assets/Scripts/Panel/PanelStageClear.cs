using UnityEngine;

/// <summary>
/// ステージクリア演出
/// </summary>
public class PanelStageClear : UIPopupPanel
{
}
