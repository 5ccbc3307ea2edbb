using UnityEngine;

namespace GameLogic.UI
{
    /// <summary>
    /// Keeps this object facing the same way as the main camera.
    /// </summary>
    class SCR_RotateCamera : MonoBehaviour
    {
        // Update is called once per frame
        void Update()
        {
            transform.forward = Camera.main.transform.forward;
        }
    }
}
