/*
 * Popup announcing a newly obtained ball. SetData shows the name label matching the ball's grade,
 * loads its icon and reports the grade to Game Center. Share hides the interface around a
 * screenshot, and Start selects the ball before raising eventStart.
 */
using UnityEngine;
using System.Collections;

public class PanelNewBall : UIPopupPanel
{
	#region Serialize
	[SerializeField] private UILabel labelNameNormal;
	[SerializeField] private UILabel labelNameRare;
	[SerializeField] private UILabel labelNameLegend;
	[SerializeField] private UITexture texBall;
	[SerializeField] private GameObject btnBack;
	[SerializeField] private GameObject btnShare;
	[SerializeField] private GameObject btnStart;
	#endregion

	private int m_ballId;

	#region Main
	#region Unity Function
	private void Awake()
	{
		UIEventListener.Get(btnBack).onClick = OnClickFunction;
		UIEventListener.Get(btnShare).onClick = OnClickFunction;
		UIEventListener.Get(btnStart).onClick = OnClickFunction;
	}
	#endregion

	#region Public Function
	/// <summary>
	/// Grades other than the three cases leave the name labels untouched. The icon, the stored id
	/// and the Game Center report are still set.
	/// </summary>
	public void SetData(int ballId)
	{
		CommonDefine.Ball ballData = CommonDefine.GetBall(ballId);
		switch(ballData.ballGradeType)
		{
		case CommonDefine.BALLGRADETYPE.NORMAL:
			labelNameNormal.gameObject.SetActive(true);
			labelNameRare.gameObject.SetActive(false);
			labelNameLegend.gameObject.SetActive(false);
			labelNameNormal.text = Localization.Get(ballData.name);
			break;
		case CommonDefine.BALLGRADETYPE.RARE:
			labelNameNormal.gameObject.SetActive(false);
			labelNameRare.gameObject.SetActive(true);
			labelNameLegend.gameObject.SetActive(false);
			labelNameRare.text = Localization.Get(ballData.name);
			break;
		case CommonDefine.BALLGRADETYPE.LEGEND:
			labelNameNormal.gameObject.SetActive(false);
			labelNameRare.gameObject.SetActive(false);
			labelNameLegend.gameObject.SetActive(true);
			labelNameLegend.text = Localization.Get(ballData.name);
			break;
		}
		texBall.mainTexture = ResourceManager.LoadBallIcon(ballData.assetId);
		m_ballId = ballId;

		MonoSingletonNoCreate<GameCenterManager>.Instance.CollectBall(ballData.ballGradeType);
	}
	#endregion

	#region Private Function
	private void OnClickFunction(GameObject go)
	{
		if(go == btnBack)
		{
			if(eventBack != null) eventBack();
		}
		else if(go == btnShare)
		{
			StartCoroutine(Share());
		}
		else if(go == btnStart)
		{
			// The ball is selected before listeners run, so they see it as current.
			MonoSingletonNoCreate<AccountManager>.Instance.SelectBall(m_ballId);
			if(eventStart != null) eventStart();
		}
	}
	
	IEnumerator Share()
	{
		// A share already in progress makes this call return without any change.
		if(MonoSingletonNoCreate<ShareManager>.Instance.IsSharing) yield break;
		btnShare.SetActive(false);
		btnBack.SetActive(false);
		btnStart.SetActive(false);
		MonoSingletonNoCreate<CommonUI>.Instance.HideCoinGem(true);
		MonoSingletonNoCreate<CaptureManager>.Instance.ShowLogo(true);
		
		bool isLowSpec = Singleton<SettingManager>.Instance.IsLowSpec;
		if(isLowSpec)
		{
			// Low-spec devices normally use a texture limit of 1 (half-resolution mip). It is set
			// to 0 for full resolution during the capture and restored afterwards.
			QualitySettings.masterTextureLimit = 0;
		}
		
		// Waiting one frame lets the hidden buttons, logo and texture setting reach the rendered
		// frame before capture.
		yield return null;
		MonoSingletonNoCreate<ShareManager>.Instance.CaptureAndShare(Localization.Format("Share_NewBall"));
		
		// A second frame passes before the interface and texture limit are restored.
		yield return null;
		
		if(isLowSpec)
		{
			QualitySettings.masterTextureLimit = 1;
		}
		
		MonoSingletonNoCreate<CaptureManager>.Instance.ShowLogo(false);
		btnShare.SetActive(true);
		btnBack.SetActive(true);
		btnStart.SetActive(true);
		MonoSingletonNoCreate<CommonUI>.Instance.HideCoinGem(false);
	}
	#endregion

	#region Event Function
	public System.Action eventBack;
	public System.Action eventStart;
	#endregion
	#endregion
}
