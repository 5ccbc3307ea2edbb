/*
 * Drives a chapter-select screen. Awake reads saved progress, may load the game scene on first
 * play, makes sure a network object exists and starts browsing at the highest saved chapter. Start
 * registers this object as the input observer, so the input manager calls OnSelectFinish for each
 * clicked button. Back and next clicks move the camera and shift m_uCurChp between 0 and
 * m_uMaxChp, and ChangeBtnState then refreshes the arrow buttons.
 */
using System.Collections;
using UnityEngine;
using GameEngine.SaveData;
using GameLogic.GameMain;
using GameLogic.UI.UIInput;


namespace GameLogic.UI
{
    class SCR_WndMgr : MonoBehaviour, UIInput.IInputObserver
    {
        public Transform _transCamera;
        public BoxCollider[] _arrChpBtn;
        public GameObject[] _arrEnableBtn;
        public GameObject[] _arrDisableBtn;
        public GameObject[] _arrEffectClick;

        private int m_uMaxChp;
        private int m_uMaxStage;
        private int m_uCurChp;
 

        /// <summary>
        /// ShowStage rotates the camera around Y by the entry at the saved highest-stage index, so
        /// that value must lie between 0 and 6.
        /// </summary>
        private float[] m_arrAngle = new float[7] { 0, 0, 60, 120, 270, 204, 303 };//各个章节左右平移对应的角度

        IEnumerator Delay()
        {
            yield return new WaitForSeconds(2f);
            SceneLoadMg.Instance.SceneLoad("Demo2Scene");
        }

        void Awake()
        {
            // Any saved value other than "Finish", including an empty one, schedules the game
            // scene load two seconds later.
            string strGuide = CSSaveData.readData("Guide");///判断是否是首次进入游戏
            if (strGuide != "Finish")
            {
                StartCoroutine(Delay());
            }

            // The network prefab is instantiated only when SCR_NetWork.Instance is null, and a
            // failed load is skipped.
            if (SCR_NetWork.Instance == null)
            {
                Object pfbNetWork = Resources.Load(ResourcePathConstant.Instance.DictResPath["网络"]);
                if (pfbNetWork != null)
                {
                    Instantiate(pfbNetWork);
                }
            }

            string strMaxChp = CSSaveData.readData("最高章节");
            string strMaxStage = CSSaveData.readData("最高关卡");

            // Empty saves give chapter 0 and stage 1. A saved "3" yields 3, while "5" is clamped
            // to 4, and any other non-numeric text makes int.Parse throw.
            m_uMaxChp = strMaxChp != string.Empty ? (strMaxChp == "5" ? 4 : int.Parse(strMaxChp)) : 0;
            m_uMaxStage = strMaxStage != string.Empty ? int.Parse(strMaxStage) : 1;
            m_uCurChp = m_uMaxChp;

            ChangeBtnState();
        }

        void Start()
        {
            SCR_InputMgr.StartCheckInput(this);
        }

        private void ShowStage()
        {
            string strMaxStageNum = CSSaveData.readData("最高关卡");
            int nStageNum = strMaxStageNum != string.Empty ? int.Parse(strMaxStageNum) : 1;

            _transCamera.eulerAngles = Vector3.up * m_arrAngle[nStageNum];
        }

        public void OnSelectFinish(SCR_BtnType btnType)
        {
            switch (btnType._btnType)
            {
                case EBtnType.eBt_Stage1:
                    // Only a stage button carries chapter and stage data, and a locked one shows
                    // its warning instead of loading.
                    SCR_StageBtnType btn = btnType as SCR_StageBtnType;
                    if (btn != null && !btn.StageLock)
                    {
                        CSGameApp.Instance.GameState.GameChapter = btn._Chapter;
                        CSGameApp.Instance.GameState.GameStage = btn._Stage;
                        // Chapter 0 stage 1 marks the guide as unfinished, so the next Awake here
                        // loads the game scene again.
                        if (btn._Chapter == 0 && btn._Stage == 1)
                        {
                            CSSaveData.saveData("Guide", "UnFinish", "逻辑数据");
                        }
                        SceneLoadMg.Instance.SceneLoad("Demo2Scene");

                        SCR_InputMgr.EndCheckInput();
                    }
                    else if (btn != null)
                    {
                        btn.ShowWarn();
                    }
                    break;
                case EBtnType.eBt_Last:
                    _arrEffectClick[0].SetActive(true);
                    // The camera is told which chapter is being left before m_uCurChp changes. For
                    // example, at chapter 2 a back click moves from 2, and m_uCurChp becomes 1,
                    // never below 0.
                    SCR_CameraMove.Instance.ChangeShowChp(m_uCurChp, false);
                    m_uCurChp = Mathf.Max(0, m_uCurChp - 1);

                    ChangeBtnState();
                    break;
                case EBtnType.eBt_Next:
                    _arrEffectClick[1].SetActive(true);
                    SCR_CameraMove.Instance.ChangeShowChp(m_uCurChp, true);
                    m_uCurChp = Mathf.Min(m_uMaxChp, m_uCurChp + 1);

                    ChangeBtnState();
                    break;
                case EBtnType.eBt_Rank://按排行榜按钮，调用该按钮点击函数
                    _arrEffectClick[2].SetActive(true);
                    SCR_NetWork.Instance.GetUserInfo();
                    SCR_NetWork.Instance.GetRankInfo();
                    break;
                case EBtnType.eBt_Lang:
                    _arrEffectClick[3].SetActive(true);
                    SCR_CameraMove.Instance.ChangeShowChp(1, false);
                    m_uCurChp = 0;
                    ChangeBtnState();
                    break;
            }
        }

        /// <summary>
        /// 更新btn状态
        /// </summary>
        private void ChangeBtnState()
        {
            // Slot 0 is back, slot 1 is next and slot 2 is active away from chapter 0, and each
            // disabled visual is the complement of its enabled one. For example, with max 2 at
            // chapter 2, back shows enabled and next shows disabled.
            _arrChpBtn[0].enabled = m_uCurChp > 0;
            _arrChpBtn[1].enabled = m_uCurChp < m_uMaxChp;
            _arrChpBtn[2].enabled = m_uCurChp != 0;

            _arrEnableBtn[0].SetActive(m_uCurChp > 0);
            _arrEnableBtn[1].SetActive(m_uCurChp < m_uMaxChp);
            _arrEnableBtn[2].SetActive(m_uCurChp != 0);

            _arrDisableBtn[0].SetActive(m_uCurChp <= 0);
            _arrDisableBtn[1].SetActive(m_uCurChp >= m_uMaxChp);
            _arrDisableBtn[2].SetActive(m_uCurChp == 0);
        }
    }
}
