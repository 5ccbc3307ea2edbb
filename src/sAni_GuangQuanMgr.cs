using UnityEngine;

/// <summary>
/// Clears the Hit flag on entering the pulse state so that one hit plays it only once.
/// </summary>
public class sAni_GuangQuanMgr : StateMachineBehaviour
{
    public sAni_GuangQuanMgr() { }

	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stateInfo.IsName("GuangquanTiaodong"))
        {
            animator.SetBool("Hit", false);
        }
    }
}
