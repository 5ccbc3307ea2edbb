/*
 * Waits about three seconds, then polls the controller's Mutli button every frame. On
 * Demo2Scene_UI or Loading a press quits the application. On Demo2Scene it loads Demo2Scene_UI
 * through SceneLoadMg.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HVRCORE;
using UnityEngine.SceneManagement;

public class Quit : MonoBehaviour
{
    private float timer;
    private float delay = 3;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(GameQuit());
    }

    IEnumerator GameQuit()
    {
        // The delay counts down by frame time, so presses in the first three seconds are ignored.
        while (delay >= 0)
        {
            delay -= Time.deltaTime;
            yield return null;
        }
        // Keeps running until the object is destroyed or its GameObject is deactivated.
        while (true)
        {
            // A press on any other scene does nothing.
            if (HVRController.m_Controller.IsButtonDown(ButtonType.Mutli))
            {

                if (SceneManager.GetActiveScene().name == "Demo2Scene_UI")
                {
                    Debug.Log("quit");
                    Application.Quit();
                }
                else if (SceneManager.GetActiveScene().name == "Demo2Scene")
                {
                    Debug.Log("return");
                    SceneLoadMg.Instance.SceneLoad("Demo2Scene_UI");
                }
                else if (SceneManager.GetActiveScene().name == "Loading")
                {
                    Debug.Log("quit");
                    Application.Quit();
                }
            }
            yield return null;
        }
    }
}
