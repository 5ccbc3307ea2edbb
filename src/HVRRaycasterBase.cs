/*
 * Builds the pointer ray for an EventSystem raycaster. On Android the ray comes from the line
 * pointer object, and in the Windows editor from the mouse through the first camera. On other
 * platforms it returns the previous ray unchanged.
 */
using HVR.Basic;
using HVRSampleUtil;
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class HVRRaycasterBase : BaseRaycaster
{
    private Ray lastRay;
    private GameObject _rayObject;
    public float maxPointerDistance;

    public GameObject rayObject
    {
        get
        {
            // Unity's null test is also true for a destroyed object, so a destroyed line is
            // fetched again from HVRLinePointer.
            if (_rayObject == null)
            {
                _rayObject = HVRLinePointer.Instance.m_Line;
            }

            return _rayObject;
        }
    }

    public Ray GetLastRay()
    {
        return lastRay;
    }

    protected override void Start()
    {
    }

    public Ray GetRay()
    {
        maxPointerDistance = HVRController.m_DefaultDistance;
        if (Application.platform == RuntimePlatform.Android)
        {
            // The origin is moved forward along the pointer's direction by m_ObjForwardDir.
            lastRay = new Ray(rayObject.transform.position + HVRController.m_ObjForwardDir * rayObject.transform.forward, rayObject.transform.forward);
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            lastRay = Camera.allCameras[0].ScreenPointToRay(Input.mousePosition);
        }

        return lastRay;
    }
}
