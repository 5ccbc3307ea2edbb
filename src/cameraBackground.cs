/*
 * On wake, sets the background colour to black on the cameras of this object and its active
 * children.
 */
using UnityEngine;

public class cameraBackground : MonoBehaviour
{

    Camera[] cameras;
    void Awake()
    {
        cameras = transform.GetComponentsInChildren<Camera>();
        foreach (var c in cameras)
        {
            Debug.Log("寻找相机：" + c.name);
            c.backgroundColor = Color.black;
        }
    }

}
