using UnityEngine;

/// <summary>
/// Hides the animated object once one of its disappear states finishes playing.
/// </summary>
public class sAni_MainSceneManager : StateMachineBehaviour
{
    public sAni_MainSceneManager() { }

	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Both state names are checked because either disappear variant can end the object.
        if (stateInfo.IsName("N_DisAppear_tor") || stateInfo.IsName("L_DisAppear_tor"))
        {
            animator.gameObject.SetActive(false);
        }
    }
}
