/*
 * Each frame casts a ray from the controller laser against layers 5 and 16 and highlights the
 * SCR_BtnType it hits. On an M or T press, or the K key, it plays a click sound and reports the
 * highlighted button to the registered observer 0.1 seconds later. Observers join through
 * StartCheckInput and leave through EndCheckInput, and with none registered input is ignored. The
 * static methods all go through ms_instance, which Awake sets, so an instance must have woken
 * first.
 */
using HVRCORE;
using UnityEngine;
using GameLogic.GameMain;

namespace GameLogic.UI.UIInput
{
    class SCR_InputMgr : MonoBehaviour
    {
        public static SCR_InputMgr ms_instance = null;
        public static bool gs_bRank { get; set; }

        IInputObserver m_input = null;

        float m_fSelectTime = 0.0f;
        bool m_bSelect = false;
        SCR_BtnType m_btnSelect = null;

        public Transform controllerLaser;
        public float dis;
        public bool ifHit;

        public GameObject pausePanel;

        void Awake()
        {
            ms_instance = this;
        }

        void Start()
        {
        }

        /// <summary>
        /// 输入接收
        /// </summary>
        void Update()
        {
            // Without an observer the highlight is only cleared, so no click can be reported.
            if (m_input == null)
            {
                if (m_btnSelect != null && m_btnSelect._goSelectEffect != null)
                {
                    m_btnSelect._goSelectEffect.SetActive(false);
                }
                return;
            }

            //是否关闭排行榜
            if (HVRController.m_Controller.IsButtonDown(ButtonType.M) && gs_bRank)
            {
                if (SCR_ScoreWndMgr.Instance != null)
                {
                    SCR_ScoreWndMgr.Instance.HideRank();
                }
                gs_bRank = false;
                if (m_btnSelect != null && m_btnSelect._goSelectEffect != null)
                {
                    m_btnSelect._goSelectEffect.SetActive(false);
                }
                return;
            }
            
            Ray ray = new Ray(controllerLaser.position, controllerLaser.forward);
            // Shifts bind tighter than |, so the mask is 32 + 65536 = 65568, and the ray reaches
            // at most 1000 units.
            if (Physics.Raycast(ray, out RaycastHit hit, 1000f, 1 << 5 | 1 << 16))
            {
                ifHit = true;
                dis = hit.distance;
                
                SCR_BtnType btnType = hit.collider.GetComponent<SCR_BtnType>();
                // The previous button's highlight is turned off only when the hit object differs,
                // so steady aim keeps it lit.
                if (m_btnSelect != btnType && m_btnSelect != null && m_btnSelect._goSelectEffect != null)
                {
                    m_btnSelect._goSelectEffect.SetActive(false);
                }
                m_btnSelect = btnType;

                if (btnType != null && btnType._goSelectEffect != null)
                {
                    btnType._goSelectEffect.SetActive(true);
                }

                if (btnType != null && (HVRController.m_Controller.IsButtonDown(ButtonType.M) || HVRController.m_Controller.IsButtonDown(ButtonType.T)))
                {
                    SCR_ResourcesMgr.Instance.CreateGameObject("点击音效", Vector3.zero, Quaternion.identity);
                    // InvokeHit reads m_btnSelect when it fires, so it reports whichever button is
                    // selected 0.1 seconds later.
                    Invoke("InvokeHit",0.1f);
                }

                if (btnType != null && Input.GetKeyDown(KeyCode.K))
                {
                    SCR_ResourcesMgr.Instance.CreateGameObject("点击音效", Vector3.zero, Quaternion.identity);
                    Invoke("InvokeHit", 0.1f);
                }
            }
            else
            {
                ifHit = false;
                dis = 0f;
                if (m_btnSelect != null && m_btnSelect._goSelectEffect != null)
                {
                    m_btnSelect._goSelectEffect.SetActive(false);
                }
            }
        }

        void InvokeHit()
        {
            if (m_btnSelect != null)
            {
                m_input.OnSelectFinish(m_btnSelect);
            }
        }

        /// <summary>
        /// Clears the highlight and forgets the selection, so a pending InvokeHit reports nothing.
        /// </summary>
        void ResetSelectState()
        {
            m_fSelectTime = 2.0f;
            if (m_btnSelect != null)
            {
                if (m_btnSelect._goSelectEffect != null)
                {
                    m_btnSelect._goSelectEffect.SetActive(false);
                }
                m_btnSelect = null;
            }
        }

        public static void ResetState()
        {
            ms_instance.ResetSelectState();
        }

        /// <summary>
        /// 启动输入检测
        /// </summary>
        /// <param name="input"></param>
        public static void StartCheckInput(IInputObserver input)
        {
            ms_instance.m_input = input;
            // Starting observation also marks the leaderboard as closed.
            gs_bRank = false;
        }

        /// <summary>
        /// 关闭输入检测
        /// </summary>
        public static void EndCheckInput()
        {
            ms_instance.m_input = null;
        }

        public void ShowPause()
        {
            pausePanel.SetActive(true);
        }
    }
}
