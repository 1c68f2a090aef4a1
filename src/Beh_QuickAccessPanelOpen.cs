/*
 * On entering its animator state, tells the quick access panel singleton that the menu opened.
 */
using UnityEngine;

public class Beh_QuickAccessPanelOpen : StateMachineBehaviour
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		QuickAccessPanel.QuickAccessPanelController.Instance.OnMenuOpen();
	}
}
