/*
 * Title phase: shows the title panel and changes straight to the game phase when its start
 * callback fires.
 */
using UnityEngine;

public class PhaseTitle : PhaseBase
{
	public PhaseTitle()
	{

	}

	protected override void OnInit()
	{
	}

	protected override void OnEnter()
	{
		PanelTitle panelTitle = MonoSingletonNoCreate<PopupUI>.Instance.GetPanel<PanelTitle>();
		panelTitle.eventStart = OnStart;
		UIPopupPanelManager.Play(panelTitle);
	}

	protected override void OnLeave()
	{
	}

	void OnStart()
	{
		MonoSingletonNoCreate<PhaseManager>.Instance.ChangePhase(PhaseManager.Phase.Game);
	}
}
