/*
 * Copies the parent transform's rotation onto the first three children in Awake, and fewer than
 * three children makes GetChild throw.
 */
using UnityEngine;

public class SetCamera : MonoBehaviour
{
    public Transform parentTransform;

    private void Awake()
    {
            for (int i = 0; i < 3; i++)
            {
                GameObject go = this.transform.GetChild(i).gameObject;
                go.transform.rotation = parentTransform.rotation;
            }
    }
}
