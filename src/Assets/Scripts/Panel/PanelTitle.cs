/*
 * A title popup that raises eventStart when the stage start button is clicked. The unlimited start
 * button is hidden, and clicks on it are ignored.
 */
using System;
using UnityEngine;

/// <summary>
/// タイトル
/// </summary>
public class PanelTitle : UIPopupPanel
{
    [SerializeField]
    private GameObject btnStageStart;

    [SerializeField]
    private GameObject btnUnlimitStart;

    public Action eventStart;

    private void Awake()
    {
        // Assigning rather than adding replaces any earlier click handler on these buttons.
        UIEventListener.Get(btnStageStart).onClick = OnClickFunction;
        UIEventListener.Get(btnUnlimitStart).onClick = OnClickFunction;

        btnStageStart.SetActive(true);
        btnUnlimitStart.SetActive(false);
    }

    /// <summary>
    /// ゲームスタート
    /// </summary>
    private void PlayGame()
    {
        Utility.SafeInvoke(eventStart);
    }

    private void OnClickFunction(GameObject go)
    {
        if (go == btnStageStart)
        {
            PlayGame();
        }
    }
}
