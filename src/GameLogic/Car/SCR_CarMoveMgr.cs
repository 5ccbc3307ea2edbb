/*
 * Drives the player vehicle through one run. Awake sets up the singleton, the pools and the
 * tutorial flag; Start shows either the guide or a countdown, and both lead to StartGame.
 * StartGame sets m_bCarMove and resumes the song left paused at its start. While m_bCarMove is
 * set, Update follows special-road waypoints or moves along -m_vecNewForward, and CheckSymbol
 * counts collected symbols down until uNum reaches zero, which schedules InvokeEnd. Trigger flags
 * on special roads load their waypoints and exit pose, while guide callbacks and the pause window
 * switch m_bCarMove, the flag that gates all movement.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using GameLogic.UI;
using GameLogic.UI.UIInput;
using GameLogic.Symbols;
using GameLogic.Pool;
using GameLogic.Scene.GameScene;
using GameLogic.GameMain;

namespace GameLogic.Car
{
    class SCR_CarMoveMgr : UnityEngine.MonoBehaviour, IInputObserver
    {
        /// <summary>
        /// Assigned in Awake, so the most recently awoken instance is the one other code reaches.
        /// </summary>
        static public SCR_CarMoveMgr Instance { get; private set; }
        public UnityEngine.Material _materialSky;
        public InterfaceAnimManager _wndPause;
        public SCR_GameOver _wndOver;
        public UnityEngine.GameObject[] _arrEffect;
        public Text _ShowTime;
        public UnityEngine.Animation _aniQiu;
        public SCR_GameGuide _GameGuide;
        public SCR_GameCutDown _CutDown;

        /// <summary>
        /// Units per second; stays 5 until StartGame sets 15.
        /// </summary>
        float m_fSpeed = 5;
        bool m_bCarMove;
        bool m_bOver;
        float m_fGameTime;
        UnityEngine.Vector3 m_vecTar = UnityEngine.Vector3.zero;
        [UnityEngine.HideInInspector]
        public int uNum = 0;
        public bool bGuide { get; private set; }
        int m_uCutNum = 3;
        int m_uGuideIndex = 0;

        UnityEngine.AudioSource m_Audio;
        UnityEngine.GameObject[] m_arrEffectLevel;
        System.Collections.Generic.List<UnityEngine.Transform> m_lstRoadPos;
        private UnityEngine.Vector3 m_vecNewForward;
        UnityEngine.Vector3 m_vecEndPos;
        bool m_bSpecialRoad = false;
        float m_fSpecialTime = 0;
        ERoadType m_eRoadType;
        /// <summary>
        /// Base yaw in degrees, shifted by 45 for each turn road entered and used as the fixed yaw
        /// on loop roads.
        /// </summary>
        float m_fAngle;
        int count;
        void Awake()
        {
            // Creates the network object from its resource only when none exists yet; if the load
            // returns null, nothing is created.
            if (SCR_NetWork.Instance == null)
            {
                UnityEngine.Object pfbNetWork = UnityEngine.Resources.Load(ResourcePathConstant.Instance.DictResPath["网络"]);
                if (pfbNetWork != null)
                {
                    UnityEngine.Object.Instantiate(pfbNetWork);
                }
            }
            Instance = this;
            CSObjectPoolMgr.InitBattleScenePools();
            UnityEngine.Application.targetFrameRate = 60;
            string strGuide = GameEngine.SaveData.CSSaveData.readData("Guide");
            // Any stored value other than "Finish" turns the guide on.
            bGuide = (strGuide != "Finish");
        }

        // Use this for initialization
        void Start()
        {
            if (bGuide)
            {
                _GameGuide.InitGuide();
            }
            else
            {
                _GameGuide.gameObject.SetActive(false);
            }
            InitGameScene();
            if (bGuide)
            {
                _GameGuide.ShowGuide(m_uGuideIndex, CBGuide, 3);
            }
            else
            {
                _CutDown.StartCutDown(CBCutDown);
            }
            m_vecNewForward = transform.forward;
        }
        /// <summary>
        /// Guide callback: step 0 starts the run and moves to the next step. Step 5 is the last
        /// one: it resets chapter and stage to 0 and 1, saves the guide as finished and loads
        /// another scene.
        /// </summary>
        void CBGuide(int uIndex)
        {
            if (uIndex == 0)
            {
                m_uGuideIndex++;
                StartGame();
            }
            if (uIndex == 5)
            {
                CSGameApp.Instance.GameState.GameChapter = 0;
                CSGameApp.Instance.GameState.GameStage = 1;
                GameEngine.SaveData.CSSaveData.saveData("Guide", "Finish", "逻辑数据");
                SceneLoadMg.Instance.SceneLoad("Demo2Scene");
            }
        }

        void CBCutDown()
        {
            StartGame();
        }

        /// <summary>
        /// Resumes the audio that InitGameScene left paused at its start and restarts the timer
        /// that CheckSymbol advances.
        /// </summary>
        void StartGame()
        {
            m_bCarMove = true;
            m_fSpeed = 15;
            m_Audio.UnPause();
            m_fGameTime = 0;
        }
        void InitGameScene()
        {
            m_Audio = GameLogic.GameMain.SCR_ResourcesMgr.Instance.GetBgAudio().GetComponent<UnityEngine.AudioSource>();
            // Play then Pause leaves the song waiting at its start, so each later UnPause starts
            // it from there or from where it stopped.
            m_Audio.Play();
            m_Audio.Pause();
            SCR_RefreshSymbolMgr.Instance.StartRefresh(transform.position);
            if (bGuide)
            {
                uNum += 10;
            }

            int uChId = CSGameApp.Instance.GameState.GameChapter;
            // The current chapter and stage must have a row in CSChapterCfg, because the result is
            // used without a null check.
            GameLogic.Config.CSChapterCfg chaptercfg = GameLogic.Config.CSChapterCfg.GetData(uChId, GameLogic.GameMain.CSGameApp.Instance.GameState.GameStage);
            int uStageId = chaptercfg.StateId;
            // StateId is 1-based: StateId 1 turns on _arrEffect[0], and StateId 9 also swaps the
            // skybox.
            _arrEffect[uStageId - 1].SetActive(true);
            if (uStageId == 9)
            {
                UnityEngine.RenderSettings.skybox = _materialSky;
            }
            m_arrEffectLevel = new UnityEngine.GameObject[3];
            // Finds Effect_1..3 by name among the active descendants. Effect_1 keeps its state,
            // while 2 and 3 start hidden until ChangeShowEffects shows them.
            UnityEngine.Transform[] pTransforms = _arrEffect[uStageId - 1].GetComponentsInChildren<UnityEngine.Transform>();
            foreach (UnityEngine.Transform item in pTransforms)
            {
                if (item.name == "Effect_1")
                {
                    m_arrEffectLevel[0] = item.gameObject;
                }
                if (item.name == "Effect_2")
                {
                    m_arrEffectLevel[1] = item.gameObject;
                    m_arrEffectLevel[1].SetActive(false);
                }
                if (item.name == "Effect_3")
                {
                    m_arrEffectLevel[2] = item.gameObject;
                    m_arrEffectLevel[2].SetActive(false);
                }
            }

        }
        public void StartMove()
        {
        }

        /// <summary>
        /// Takes at most one symbol per call: it collects the first visible symbol in range, passes
        /// it on, counts it, removes it and stops the loop.
        /// </summary>
        void CheckSymbol()
        {
            m_fGameTime += UnityEngine.Time.deltaTime;
            System.Collections.Generic.List<UnityEngine.Transform> pLstShowItem = SCR_RefreshSymbolMgr.Instance.lstItemShow;
            for (int i = 0; i < pLstShowItem.Count; i++)
            {
                SCR_SymbolItem pSymbolItem = pLstShowItem[i].GetComponentInChildren<SCR_SymbolItem>();
                if (pSymbolItem != null)
                {
                    float fDis = UnityEngine.Vector3.Distance(pSymbolItem.transform.position, transform.position);
                    // && binds tighter than ||, so this means: within 0.7 outside the guide, or
                    // within 0.5 during it.
                    if ((!bGuide) && (fDis < 0.7f) || bGuide && (fDis < 0.5f))
                    {
                        if (bGuide)
                        {
                            // In the guide, a pickup stops the car and shows the current step;
                            // OnFinishCurGuide restarts movement.
                            _GameGuide.ShowGuide(m_uGuideIndex, null, 0);
                            m_bCarMove = false;
                        }
                        SCR_OperatorsSymbol.Instance.SetCurSymbol(pSymbolItem.SymItem, pLstShowItem[i].gameObject);
                        uNum--;
                        UnityEngine.Debug.Log("uNum" + uNum);
                        if (uNum == 0)
                        {
                            m_bOver = true;
                            UnityEngine.Debug.LogError("游戏结束");
                            // The game-over window opens one second later, and the car keeps
                            // moving until InvokeEnd clears m_bCarMove.
                            Invoke("InvokeEnd", 1);
                        }
                        SCR_RefreshSymbolMgr.Instance.RemoveSymbols(pLstShowItem[i]);
                        break;
                    }
                }
            }


        }
        void Update()
        {
            if (m_bCarMove)
            {
                // Special-road mode: head for the first waypoint still left in m_lstRoadPos.
                if (m_bSpecialRoad && m_lstRoadPos.Count > 0)
                {
                    m_fSpecialTime += UnityEngine.Time.deltaTime;
                    UnityEngine.Transform pTra = m_lstRoadPos[0];
                    // Lerp(p, c, k) minus c equals (1-k)(p-c), with k = deltaTime·0.15 (about
                    // 0.0025 at 60 fps). So v points from the car toward the waypoint, and only
                    // its direction is used.
                    UnityEngine.Vector3 v = UnityEngine.Vector3.Lerp(pTra.position, transform.position, UnityEngine.Time.deltaTime * 0.15f);
                    v -= transform.position;
                    transform.position += v.normalized * m_fSpeed * UnityEngine.Time.deltaTime;
                    if (m_eRoadType == GameLogic.Car.ERoadType.eRt_Quan)
                    {
                        // Loop road: yaw stays at m_fAngle while pitch grows by 360/5.5 ≈ 65.5°
                        // per second, one full turn in 5.5 s.
                        transform.eulerAngles = new UnityEngine.Vector3(0, m_fAngle, 0) + UnityEngine.Vector3.right * (360f / 5.5f) * m_fSpecialTime;
                    }
                    else
                    {
                        // On other roads the car turns so its forward faces opposite its travel,
                        // closing 20% of the gap each frame.
                        transform.forward = UnityEngine.Vector3.Lerp(transform.forward, -v.normalized, 0.2f);
                    }
                    // A waypoint counts as reached within one unit. After the last one on a turn
                    // road, the car snaps to End_Point.
                    if ((transform.position - pTra.position).sqrMagnitude < 1)
                    {
                        m_lstRoadPos.RemoveAt(0);
                        if (m_lstRoadPos.Count == 0)
                        {
                            if (m_eRoadType == GameLogic.Car.ERoadType.eRt_TurnL || m_eRoadType == GameLogic.Car.ERoadType.eRt_TurnR)
                            {
                                transform.position = m_vecEndPos;
                            }
                        }
                    }
                    
                }
                else
                {
                    // Off special roads the car moves along -m_vecNewForward, so it travels
                    // opposite the forward it is turning toward.
                    transform.forward = UnityEngine.Vector3.Lerp(transform.forward, m_vecNewForward, 0.2f);
                    transform.position -= m_vecNewForward * m_fSpeed * UnityEngine.Time.deltaTime;
                }
                CheckSymbol();
                // After the final pickup, trigger presses no longer restart the ring animation.
                if (m_bOver)
                {
                    return;
                }
                if (HVRController.m_Controller.IsButtonDown(HVRCORE.ButtonType.TriggerLeft) || HVRController.m_Controller.IsButtonDown(HVRCORE.ButtonType.TriggerRight))
                {
                    _aniQiu.Play("GuangquanTiaodong_1");
                    // Cancelling first means a new press pushes the return to idle back a full
                    // clip length instead of keeping the older, earlier timer.
                    if (IsInvoking("InvokeQiu"))
                    {
                        CancelInvoke("InvokeQiu");
                    }
                    Invoke("InvokeQiu", _aniQiu.GetClip("GuangquanTiaodong_1").length);
                }
            }
        }
        void InvokeQiu()
        {
            _aniQiu.Play("GuangquanIdel_1");
        }
        void OnTriggerEnter(UnityEngine.Collider collider)
        {
            if (collider != null)
            {
                SCR_SpecialRoadFlag pFlag = collider.GetComponent<SCR_SpecialRoadFlag>();
                if (pFlag != null)
                {
                    // A flag with _bStart set marks entry to a special road; any other flag marks
                    // its exit.
                    m_bSpecialRoad = pFlag._bStart;
                    if (m_bSpecialRoad)
                    {
                        m_fSpecialTime = 0;
                        m_lstRoadPos = new System.Collections.Generic.List<UnityEngine.Transform>();
                        SCR_SpecialRoad pSpecialRoad = collider.GetComponentInParent<SCR_SpecialRoad>();
                        // The road must have an End_Point child. Its forward becomes the heading
                        // after the road, and its position is where turns and loops snap on exit.
                        m_vecNewForward = pSpecialRoad.transform.Find("End_Point").forward;
                        m_vecEndPos = pSpecialRoad.transform.Find("End_Point").position;
                        m_eRoadType = pSpecialRoad._eRoadType;
                        for (int i = 0; i < pSpecialRoad.lstTransform.Count; i++)
                        {
                            m_lstRoadPos.Add(pSpecialRoad.lstTransform[i]);
                        }
                        if (m_eRoadType == GameLogic.Car.ERoadType.eRt_TurnL)
                        {
                            // Left turns lower the yaw by 45°, right turns raise it; a loop leaves
                            // it unchanged.
                            m_fAngle -= 45;
                        }
                        else if (m_eRoadType == GameLogic.Car.ERoadType.eRt_TurnR)
                        {
                            m_fAngle += 45;
                        }

                    }
                    else
                    {
                        // Leaving a turn or loop snaps the car to the stored end point.
                        if (m_eRoadType == GameLogic.Car.ERoadType.eRt_TurnL || m_eRoadType == GameLogic.Car.ERoadType.eRt_TurnR || m_eRoadType == GameLogic.Car.ERoadType.eRt_Quan)
                        {
                            transform.position = m_vecEndPos;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Needs the array filled by InitGameScene. Combo 10 shows level 2 only, 25 or more shows
        /// levels 2 and 3, and Effect_1 is not touched here.
        /// </summary>
        public void ChangeShowEffects(int uCombo)
        {
            m_arrEffectLevel[1].SetActive(uCombo >= 8);
            m_arrEffectLevel[2].SetActive(uCombo >= 25);
        }

        public void HideEffects()
        {
            m_arrEffectLevel[0].SetActive(false);
            m_arrEffectLevel[1].SetActive(false);
            m_arrEffectLevel[2].SetActive(false);
        }

        public void OnGuideStartMove()
        {
            if(bGuide)
            {
                m_bCarMove = true;
            }
        }

        /// <summary>
        /// Each finished guide step restarts the car and advances. Reaching step 5 stops it again
        /// and shows the last step, whose callback ends the guide.
        /// </summary>
        public void OnFinishCurGuide()
        {
            if (bGuide)
            {
                _GameGuide.HideGuide();
                m_bCarMove = true;
                m_uGuideIndex++;
                if (m_uGuideIndex == 5)
                {
                    m_bCarMove = false;
                    _GameGuide.ShowGuide(m_uGuideIndex, CBGuide, 3);
                }
            }
        }

        /// <summary>
        /// Stops the car and opens the game-over window with the current score; an error in ShowWnd
        /// is logged and thrown again.
        /// </summary>
        void InvokeEnd()
        {
            m_bCarMove = false;
            try
            {
                _wndOver.ShowWnd(SCR_OperatorsSymbol.Instance.Score);
                UnityEngine.Debug.LogError("ShowWnd");
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError(e.StackTrace);
                throw e;
            }
            _wndOver.gameObject.SetActive(true);
            UnityEngine.Debug.LogError("InvokeEnd");
        }

        /// <summary>
        /// Both buttons close the pause window and act one second later: Ok loads the UI scene,
        /// Cancel resumes the run. Other button types only stop input checking.
        /// </summary>
        public void OnSelectFinish(SCR_BtnType type)
        {
            SCR_InputMgr.EndCheckInput();
            if (type._btnType == EBtnType.eBt_Ok)
            {
                _wndPause.startDisappear(true);
                Invoke("InvokeBack", 1);
            }
            else if (type._btnType == EBtnType.eBt_Cancle)
            {
                _wndPause.startDisappear(true);
                Invoke("InvokeContinue", 1);
            }
        }
        /// <summary>
        /// Pausing during a run stops the vehicle and the song and waits for Ok or Cancel.
        /// </summary>
        void OnApplicationPause(bool bPause)
        {
            // Only a moving run reacts, so pausing during a guide stop or after the car has
            // stopped does nothing here.
            if (bPause && m_bCarMove)
            {
                m_bCarMove = false;
                m_Audio.Pause();
                _wndPause.startAppear(false);
                SCR_InputMgr.ms_instance.ShowPause();
                SCR_InputMgr.StartCheckInput(this);
            }
        }
        void InvokeContinue()
        {
            // Restarts the run that OnApplicationPause stopped.
            m_bCarMove = true;
            m_Audio.UnPause();
        }
        void InvokeBack()
        {
            SceneLoadMg.Instance.SceneLoad("Demo2Scene_UI");
        }
    }

}
