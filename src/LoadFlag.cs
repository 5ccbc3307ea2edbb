/*
 * Posts the app identifier and device identifier once at start to a remote endpoint, and quits the
 * application when the JSON reply carries code -1.
 */
using LitJson;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class LoadFlag : MonoBehaviour
{
    public static string Url_1 = "https://api.licence-check.example/games/auth";
    public int Code_net { get; private set; }

    public static LoadFlag Instance;

    private WWWForm form;

    void Awake()
    {
        // Only the first instance is kept as Instance, but every instance is marked to survive
        // scene loads.
        if (Instance == null)
        {
            Instance = this;
        }
        DontDestroyOnLoad(this.gameObject);
    }

    public void Start()
    {
        form = new WWWForm();
        form.AddField("game_id", Application.identifier);
        form.AddField("device_id", SystemInfo.deviceUniqueIdentifier);
        StartCoroutine(PostUrl_1());
    }

    IEnumerator PostUrl_1()
    {
        UnityWebRequest www = UnityWebRequest.Post(Url_1, form);
        yield return www.SendWebRequest();

        // Network and HTTP errors are only logged, so the app keeps running.
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.LogError(www.error);
            yield return www.error;
        }
        else
        {
            var json = JsonMapper.ToObject(www.downloadHandler.text);
            var code = json["code"].ValueAsInt();
            // Code 0 only logs, and codes other than 0 and -1 are ignored.
            if (code == 0)
            {
                Debug.Log("yes");
            }
            else if (code == -1)
            {
                Application.Quit();
            }
        }
    }
}
