/*
 * On entering its animator state, tells the quick access panel singleton that the menu closed.
 */
using UnityEngine;

public class Beh_QuickAccessPanelClose : StateMachineBehaviour
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		QuickAccessPanel.QuickAccessPanelController.Instance.OnMenuClose();
	}
}
