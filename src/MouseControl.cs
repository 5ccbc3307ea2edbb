/*
 * Rotates the transform mi with the mouse while Left Shift and the middle button are both held,
 * keeping the pitch between -80 and 80 degrees.
 */
using UnityEngine;

public class MouseControl : MonoBehaviour
{
    private enum RotationAxes
    {
        MouseXAndY = 0,
        MouseX = 1,
        MouseY = 2
    }

    private RotationAxes axes = RotationAxes.MouseXAndY;
    private float sensitivityX = 5F;
    private float sensitivityY = 5F;
    private float minimumY = -80F;
    private float maximumY = 80F;
    /// <summary>
    /// Pitch is kept here rather than read back from localEulerAngles, which reports 0 to 360, so
    /// the clamp works on signed degrees.
    /// </summary>
    float rotationY = 0F;

    public Transform mi;

    private void Start()
    {
        
    }

    private void Update()
    {
        // Mouse button 2 is the middle button.
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetMouseButton(2))
        {

            if (axes == RotationAxes.MouseXAndY)
            {
                // Yaw is read back from the transform and this frame's delta times 5 is added, so
                // the heading builds up from frame to frame.
                float rotationX = mi.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;

                rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
                // For example, rotationY 78 plus a delta of 1 (times 5 gives 83) clamps to 80.
                rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

                // Pitch is negated, so moving the mouse up tilts the view upward.
                mi.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
            }
            else if (axes == RotationAxes.MouseX)
            {
                mi.Rotate(0, Input.GetAxis("Mouse X") * sensitivityX, 0);
            }
            else
            {
                rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
                rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

                mi.localEulerAngles = new Vector3(-rotationY, mi.localEulerAngles.y, 0);
            }
        }

        if (Input.GetKeyDown("j"))
        {

        }

        if (Input.GetMouseButtonDown(1))
        {

        }
    }
}
