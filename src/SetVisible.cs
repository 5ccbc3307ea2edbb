/*
 * Hides every object in childs at start; SetLaserChildsVisible later shows or hides them all
 * together.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SetVisible : MonoBehaviour
{
    public List<GameObject> childs;

    void Start()
    {
        SetLaserChildsVisible(false);
    }

    public void SetLaserChildsVisible(bool isVisible)
    {
        foreach (var child in childs)
        {
            child.SetActive(isVisible);
        }
    }

}
