/*
 * Creates one persistent manager object the first time Instance is read and runs scene loads as
 * coroutines on it. Because of this, a load carries on after the scene that started it is
 * unloaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoadMg : MonoBehaviour
{
    static SceneLoadMg instance = null;
    public static SceneLoadMg Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject singleInstance = new GameObject("SceneLoadMg");
                instance = singleInstance.AddComponent<SceneLoadMg>();
                // DontDestroyOnLoad keeps the coroutine host alive across the scene change it
                // starts.
                DontDestroyOnLoad(singleInstance);
            }
            return instance;
        }
    }

    public void SceneLoad(string SceneName)
    {

        StartCoroutine(HandleBackButton(SceneName));
    }
    public IEnumerator HandleBackButton(string SceneName)
    {

        // Unused assets are released before loading, and a garbage collection runs once the async
        // load finishes.
        Resources.UnloadUnusedAssets();

        yield return SceneManager.LoadSceneAsync(SceneName);

        GC.Collect();

    }
}
