/*
 * Talks to a leaderboard web service through Unity WWW coroutines: it reads this device's record,
 * fetches a ranking list and submits a score. Each public method builds a form and starts a
 * coroutine on the singleton. The coroutine waits for the reply, parses the JSON with LitJson and
 * hands the result to the score window if one exists. A successful score submission triggers a
 * fresh read of the player's record, and a read that returns an empty record triggers a submission
 * with score 0. Awake must have run before anything calls through Instance.
 */
using UnityEngine;
using System.Collections;
using GameEngine;
using GameEngine.SaveData;
using GameLogic.UI;
using GameLogic.UI.UIInput;
using System.Collections.Generic;
using LitJson;

namespace GameLogic
{
    /// <summary>
    /// Holds one leaderboard row for display; rank, name and score are all kept as strings, so
    /// callers convert numbers before building it.
    /// </summary>
    class CSPlayerRankInfo
    {
        /// <summary>
        /// Rank
        /// </summary>
        public string Rank { get; private set; }

        /// <summary>
        /// Name
        /// </summary>
        public string PlayerName { get; private set; }

        /// <summary>
        /// Score
        /// </summary>
        public string PlayerScore { get; private set; }

        /// <summary>
        /// Values are stored exactly as passed, for example rank 3 arrives as the string "3" after
        /// the caller's concatenation.
        /// </summary>
        public CSPlayerRankInfo(string sRank, string sName, string sScore)
        {
            Rank = sRank;
            PlayerName = sName;
            PlayerScore = sScore;
        }
    }

    class SCR_NetWork : MonoBehaviour 
    {
        /// <summary>
        /// Set in Awake, so if several instances exist the last one to wake is the one returned.
        /// </summary>
        public static SCR_NetWork Instance { get; private set; }

        /// <summary>
        /// Base address that every endpoint path below is appended to.
        /// </summary>
        public static string Url_Server = "http://api.game.example";

        void Awake()
        {
            // Keeps this object alive across scene loads, so coroutines started on it are not
            // stopped by a scene change.
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }
        /// <summary>
        /// 获取玩家信息
        /// </summary>
        public void GetUserInfo()
        {
            WWWForm wForm = new WWWForm();
            // The device identifier keys the server record; UpdateUserInfo sends the same value so
            // both calls refer to one entry.
            wForm.AddField("device_id", SystemInfo.deviceUniqueIdentifier);

            StartCoroutine(SendPost_GetUserInfo(Url_Server + "/users/get_user", wForm));
        }

        /// <summary>
        /// 获取排行榜
        /// </summary>
        public void GetRankInfo()
        {
            WWWForm wForm = new WWWForm();
            // Asks the server for ten entries; SendPost_GetRankInfo takes as many as come back.
            wForm.AddField("player_count", "10");

            StartCoroutine(SendPost_GetRankInfo(Url_Server + "/users/toplist", wForm));
        }

        /// <summary>
        /// 更新玩家信息表
        /// </summary>
        /// <param name="uScore"></param>
        public void UpdateUserInfo(int uScore)
        {
            // An empty string here means no name has been saved yet.
            string sName = CSSaveData.readData("玩家姓名");

            if(sName == string.Empty)
            {
                // Builds "P" followed by three digits from 0 to 9 (the integer Random.Range
                // excludes its upper bound), for example "P407", and saves it so later updates
                // reuse the same name.
                sName = "P" + Random.Range(0, 10) + "" + Random.Range(0, 10) + "" + Random.Range(0, 10);
                CSSaveData.saveData("玩家姓名", sName, "逻辑数据");
            }

            WWWForm wForm = new WWWForm();
            wForm.AddField("device_id", SystemInfo.deviceUniqueIdentifier);
            wForm.AddField("user_name", sName);
            wForm.AddField("top_score", uScore + "");
            StartCoroutine(SendPost_UpdateUserInfo(Url_Server + "/users/update_user", wForm));
        }

        IEnumerator SendPost_GetUserInfo (string _url, WWWForm _wForm)
        {

            // Passing a form makes WWW send a POST; the yield suspends the coroutine until the
            // request finishes.
            WWW postData = new WWW(_url, _wForm);
            yield return postData;

            // On failure the error is only logged, and the score window is left unchanged.
            if (postData.error != null)
            {
                Debug.Log(postData.error);
                
            }
            else
            {
                //用CSPlayerRankInfo的数据来存储玩家信息

                JsonData jd = JsonMapper.ToObject(postData.text);
                // The reply is read as an array whose first element is the record; its Count is
                // the number of fields, which is zero when the server has no record for this
                // device.
                JsonData jdd = jd[0];



                string sName = string.Empty;
                int rank = 1;
                int topScore = 1;
                if(jdd.Count > 0)
                {
                    sName = (string)jdd["user_name"];
                    // The explicit casts expect the JSON to hold integers for rank and score.
                    rank = (int)jdd["rank"];
                    topScore = (int)jdd["top_score"];

                    CSPlayerRankInfo _player = new CSPlayerRankInfo(rank + "", sName, topScore + "");

                    // The score window may not exist in the current scene; the result is then
                    // discarded.
                    if (SCR_ScoreWndMgr.Instance != null)
                    {
                        SCR_ScoreWndMgr.Instance.SetPlayerInfo(_player);
                    }
                }
                else
                {
                    //获取不到数据则更新
                    UpdateUserInfo(0);
                }

            }
        }

        IEnumerator SendPost_GetRankInfo(string _url, WWWForm _wForm)
        {

            WWW postData = new WWW(_url, _wForm);
            yield return postData;

            if (postData.error != null)
            {

                // On failure the rank flag is still set and the window's error object is shown
                // instead of the list.
                if (SCR_ScoreWndMgr.Instance != null)
                {
                    SCR_InputMgr.gs_bRank = true;
                    SCR_ScoreWndMgr.Instance._goError.SetActive(true);
                }
                Debug.Log(postData.error);


            }
            else
            {
                //获取成功处理 

                Dictionary<int, CSPlayerRankInfo> dicInfo = new Dictionary<int, CSPlayerRankInfo>();



                //用CSPlayerRankInfo的数据来存储排行榜信息

                JsonData jd = JsonMapper.ToObject(postData.text);
                // The first element of the reply is the list of entries, in server order.
                for (int i = 0; i < jd[0].Count; i++)
                {
                    JsonData jdd = jd[0][i];
                    
                    // Rank comes from position, not from the reply: the third entry becomes "3".
                    string sRank = (i + 1) + "";
                    string sName = (string)jdd["user_name"];
                    int uTopScore = (int)jdd["top_score"];
                    
                    CSPlayerRankInfo _player = new CSPlayerRankInfo(sRank, sName, uTopScore + "");
                    // Keys are zero-based positions, so key 0 holds rank "1".
                    dicInfo[i] = _player;
                }
                if (SCR_ScoreWndMgr.Instance != null)
                {
                    SCR_InputMgr.gs_bRank = true;
                    // The window is shown before SetRankInfo fills it.
                    SCR_ScoreWndMgr.Instance.ShowWnd();

                    SCR_ScoreWndMgr.Instance.SetRankInfo(dicInfo);
                }
            }
        }

        IEnumerator SendPost_UpdateUserInfo(string _url, WWWForm _wForm)
        {

            WWW postData = new WWW(_url, _wForm);
            yield return postData;

            if (postData.error != null)
            {

                // A failed update is only logged, and no re-read follows.
                Debug.Log("Fail");


            }
            else
            {
                //获取成功处理   
                GetUserInfo();
                // The re-read after a successful update lets the window show the new rank and top
                // score.
                Debug.Log("Success");

            }
        }
    }
}
