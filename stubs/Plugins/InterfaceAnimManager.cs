// Stand-in for InterfaceAnimManager (outside UI-animation asset): appearing shows the object, disappearing hides it.
using UnityEngine;

/// <summary>
/// No animation is played: startAppear shows the object at once and ends the appearance,
/// startDisappear hides it. Declares no Awake/Start (subclasses declare their own).
/// </summary>
public class InterfaceAnimManager : MonoBehaviour
{
    public bool autoStart;

    public void startAppear(bool forced)
    {
        gameObject.SetActive(true);
        endAppear();
    }

    public void startDisappear(bool forced)
    {
        gameObject.SetActive(false);
    }

    /// <summary>The asset reads its "_in"/"_out" clips here; there are none.</summary>
    public void UpdateAnimClips()
    {
    }

    protected virtual void endAppear()
    {
    }
}
