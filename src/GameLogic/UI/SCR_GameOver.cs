/*
 * Runs the end-of-stage result panel. ShowWnd rates the score, updates the saved best score,
 * rating and progress, and hands the sum of all saved scores to SCR_NetWork. It also rolls random
 * numbers while a spin sound plays. ShowScoreEnd then reveals the real score and stars and
 * optionally plays a result sound, and ShowFinishMusic sets m_bFinish. Only then does Update react
 * to Forward or Back: on chapter 4 stage 4 the first press shows the pass tip with fireworks, and
 * every later press, or any press on other stages, loads the UI scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using GameEngine.SaveData;
using GameLogic.Car;
using GameLogic.Config;
using GameLogic.GameMain;
using GameLogic.Pool;
using HVRCORE;

namespace GameLogic.UI
{
    class SCR_GameOver : MonoBehaviour
    {
        public Text _textScore;
        public GameObject _parentStar;
        public GameObject[] _arrStar;
        public GameObject _goPassTip;
        public GameObject _goPassEffectPoint;
        public GameObject _goOver;

        private int m_uScore;
        private bool m_bPlayEndMusic;
        private bool m_bSuccess;

        /// <summary>
        /// Set on the first press after finishing chapter 4 stage 4, so the next press leaves the
        /// scene instead of showing the pass tip again.
        /// </summary>
        private bool m_bPass;

        [Header("Language:")]
        public Image gameover;
        public Sprite[] sprites;
        public Text score;
        public Text Lv;
        public Text TouchContinue;

        /// <summary>
        /// Picks the title sprite and label texts from Global.IsChinese, so that flag must already
        /// be set when this runs. sprites needs at least two entries.
        /// </summary>
        void Awake()
        {
            if (Global.IsChinese)
            {
                gameover.sprite = sprites[0];
                score.text = "得分：";
                Lv.text = "评级：";
                TouchContinue.text = "点击继续";
            }
            else
            {
                gameover.sprite = sprites[1];
                score.text = "Score";
                Lv.text = "Lv";
                TouchContinue.text = "Click to continue";
            }
        }

        void Start()
        {
            m_bPass = false;
        }

	    void Update () {
        /***
         * 当游戏结束时，下列代码执行
         * 下列代码用于点击继续后，跳回主页面
         */
        if (m_bFinish)
	    {
            // m_bFinish becomes true only in ShowFinishMusic, so presses during the rolling score
            // and result sounds are ignored.
            if (HVRController.m_Controller.IsButtonDown(ButtonType.Forward) || HVRController.m_Controller.IsButtonDown(ButtonType.Back))
            {
                if (!m_bPass && CSGameApp.Instance.GameState.GameChapter == 4 && CSGameApp.Instance.GameState.GameStage == 4)
                {
                    SCR_CarMoveMgr.Instance.HideEffects();
                    _goOver.SetActive(false);
                    m_bPass = true;
                    _goPassTip.SetActive(true);

                    // Fireworks start after 0.1 s and repeat every 1.2 s until the next press
                    // cancels them just before the scene load.
                    InvokeRepeating("InvokeShowPassEffect",0.1f,1.2f);
                }
                else
                {
                    if (IsInvoking("InvokeShowPassEffect"))
                    {
                        CancelInvoke("InvokeShowPassEffect");
                    }

                    SceneLoadMg.Instance.SceneLoad("Demo2Scene_UI");
                }
            }
        }
    }
        /// <summary>
        /// 游戏结束显示烟花
        /// </summary>
        private int m_uPassEffectNum;
        void InvokeShowPassEffect()
        {
            m_uPassEffectNum++;
            // Range(0, 100) returns 0 to 99, so values 51 to 99 pick effect 1 and values 0 to 50
            // pick effect 2.
            int uIndex = UnityEngine.Random.Range(0, 100) > 50 ? 1 : 2;
            GameObject goFx = CSObjectPoolMgr.GetGameObject("烟花" + uIndex,false);

            // The first firework appears exactly at the effect point. Later ones shift sideways by
            // a random amount between -2.5 and 2.5 units.
            float fDis = m_uPassEffectNum == 1 ? 0 : UnityEngine.Random.Range(0, 5f) - 2.5f;

            goFx.transform.position = _goPassEffectPoint.transform.position + fDis * Vector3.right;
        }


        public void ShowWnd(int score)
        {
            m_uScore = score;

            int uChapter = CSGameApp.Instance.GameState.GameChapter;
            int uStage = CSGameApp.Instance.GameState.GameStage;

            CSChapterCfg csData = CSChapterCfg.GetData(uChapter, uStage);
            String strUnLockLevel = csData.UnLockLevel;
            float fTotalScore = csData.Score;

            //根据所得分数获取评级
            String strLevel = "1";
            // The rating comes from score divided by the configured total: above 0.9 gives 5,
            // above 0.8 gives 4, above 0.7 gives 3, above 0.6 gives 2, otherwise 1. For example,
            // 850 of 1000 is 0.85, which gives 4. The bounds are strict, so exactly 0.9 yields 4.
            if (score / fTotalScore > 0.9f)
            {
                strLevel = "5";
            }
            else if (score / fTotalScore > 0.8f)
            {
                strLevel = "4";
            }
            else if (score / fTotalScore > 0.7f)
            {
                strLevel = "3";
            }
            else if (score / fTotalScore > 0.6f)
            {
                strLevel = "2";
            }

            //根据评级设置金星
            for (int i = 0; i < _arrStar.Length; i++)
            {
                // Rating N activates the first N stars, so rating 4 shows stars 0 to 3.
                _arrStar[i].SetActive(i < int.Parse(strLevel));
            }

            //读取历史数据
            Debug.LogError("Log1");

            String strScore = CSSaveData.readData("关卡" + uChapter + "_" + uStage + "分数");
            String strSavedLevel = CSSaveData.readData("关卡" + uChapter + "_" + uStage + "等级");

            Debug.LogError("Log2" + strScore + " \n" + strSavedLevel); 

            //如果比历史最高分高，保存最高分，保存历史评级
            if (strScore == string.Empty || int.Parse(strScore) < m_uScore)
            {
                // Reached only when no score is saved or the new score beats the saved one. A
                // lower or equal score changes no saved data.
                Debug.LogError("Log2.1");
                //如果评级比历史评级高，保存历史评级
                if (strSavedLevel == string.Empty || int.Parse(strSavedLevel) < int.Parse(strLevel))
                {
                    Debug.LogError("Log2.2");
                    // The result sound plays only when both the score and the rating improve on
                    // the saved ones. Otherwise ShowScoreEnd goes straight to the closing sound.
                    m_bPlayEndMusic = true;
                    //如果比通关评级高
                    if (int.Parse(strLevel) >= int.Parse(strUnLockLevel))
                    {
                        m_bSuccess = true;
                        Debug.LogError("Log2.3");

                        String strTopChapter = CSSaveData.readData("最高章节");
                        String strTopStage = CSSaveData.readData("最高关卡");

                        //如果当前关卡更高
                        if (strTopChapter == string.Empty || int.Parse(strTopChapter) < uChapter || int.Parse(strTopChapter) == uChapter && int.Parse(strTopStage) <= uStage)
                        {
                            // Progress advances only when this stage is at or beyond the saved top
                            // position: no record, a lower top chapter, or the same chapter with a
                            // top stage not above this one. This reading holds because && binds
                            // tighter than ||.
                            Debug.LogError("Log2.4");
                            //保存高级数据
                            if (uChapter == 0 && uStage == 1)
                            {
                                // Chapter 0 stage 1 moves progress to chapter 1 stage 1. Other
                                // chapter 0 stages advance nothing here.
                                Debug.LogError("Log2.5");
                                CSSaveData.saveData("最高章节", uChapter + 1, "逻辑数据");
                                CSSaveData.saveData("最高关卡", 1, "逻辑数据");
                            }
                            if (uChapter > 0)
                            {
                                // Stage 4 is treated as a chapter's last stage. For example,
                                // clearing 2_4 saves chapter 3 stage 1, while clearing 2_2 saves
                                // chapter 2 stage 3. Clearing 4_4 stores chapter 5, which
                                // SCR_CameraMove clamps back to 4.
                                if (uStage == 4)
                                {
                                    Debug.LogError("Log2.6");
                                    CSSaveData.saveData("最高章节", uChapter + 1, "逻辑数据");
                                    CSSaveData.saveData("最高关卡", 1, "逻辑数据");
                                }
                                else
                                {
                                    Debug.LogError("Log2.7");
                                    CSSaveData.saveData("最高章节", uChapter, "逻辑数据");
                                    CSSaveData.saveData("最高关卡", uStage + 1, "逻辑数据");
                                }
                            }
                        }
                    }

                    //保存等级数据
                    Debug.LogError("Log2.8");
                    // The rating is saved only when it beats the saved one, so a higher score with
                    // a lower rating keeps the older, better rating.
                    CSSaveData.saveData("关卡" + uChapter + "_" + uStage + "等级", strLevel, "逻辑数据");
                    Debug.LogError("Log3");
                }
                //保存分数
                CSSaveData.saveData("关卡" + uChapter + "_" + uStage + "分数", score, "逻辑数据");
                Debug.LogError("Log4");

            }

            Debug.LogError("Log5");
            //计算总分数
            String strMaxChapter = CSSaveData.readData("最高章节");
            String strMaxStage = CSSaveData.readData("最高关卡");
            Debug.LogError("Log6");

            int uMaxChapter = (strMaxChapter != string.Empty) ? int.Parse(strMaxChapter) : 0;
            int uMaxStage = (strMaxStage != string.Empty) ? int.Parse(strMaxStage) : 1;

            int uScore = 0;
            for (int i = 0; i <= uMaxChapter; i++)
            {
                // Chapter 0 counts only stage 1, the top chapter counts stages up to the saved top
                // stage, and chapters in between count all four. For example, top 2_3 sums 0_1,
                // 1_1 to 1_4 and 2_1 to 2_3, eight stages in all. Stages without a saved score add
                // nothing.
                int uMaxStage2 = i == 0 ? 1 : i == uMaxChapter ? uMaxStage : 4;
                for (int j = 1; j <= uMaxStage2; j++)
                {
                    String strScore2 = CSSaveData.readData("关卡" + i + "_" + j + "分数");

                    if (strScore2 != String.Empty)
                    {
                        uScore += int.Parse(strScore2);
                    }
                }
            }

            Debug.LogError("Log7");

            //播放结算音效
            GameObject go = SCR_ResourcesMgr.Instance.CreateGameObject("转动音效", Vector3.zero, Quaternion.identity);
            // ShowScoreEnd is scheduled for when the spin sound's clip ends, so the rolling number
            // lasts exactly that long. The created object must carry an AudioSource with a clip.
            this.Invoke("ShowScoreEnd",go.GetComponent<AudioSource>().clip.length);
            InvokeRepeating("ShowScore", 0, 0.1f);

            //服务器上传数值
            SCR_NetWork.Instance.UpdateUserInfo(uScore);
        }

        void ShowScore()
        {
            int uRan = UnityEngine.Random.Range(3333, 8888);
            _textScore.text = uRan+string.Empty;
        }

        /// <summary>
        /// 转动特效结束，显示结算分数
        /// 并播放相关音乐
        /// </summary>
        void ShowScoreEnd()
        {
            CancelInvoke("ShowScore");
            _textScore.text = m_uScore + string.Empty;
            _parentStar.SetActive(true);

            if (m_bPlayEndMusic)
            {
                String strMusicName = m_bSuccess ? "成功音效" : "失败音效";
                GameObject go = SCR_ResourcesMgr.Instance.CreateGameObject(strMusicName, Vector3.zero, Quaternion.identity);
                this.Invoke("ShowFinishMusic", go.GetComponent<AudioSource>().clip.length);
            }
            else
            {
                ShowFinishMusic();
            }
        }

        void ShowFinishMusic()
        {
            Debug.LogError("ShowFinishMusic");
            SCR_ResourcesMgr.Instance.CreateGameObject("结束音效", Vector3.zero, Quaternion.identity);
            m_bFinish = true;
        }

        /// <summary>
        /// 用于控制游戏点击继续后的跳转
        /// </summary>
        bool m_bFinish;


    }
}
