/*
 * Judges the player's touchpad input on the current symbol and turns it into a rating and points.
 * SetCurSymbol arms the state for one symbol, and Update then polls HVRController each frame. Type
 * 1 is cleared by a touch-down and type 2 by a swipe. Type 4 is a hold ended by lifting the finger
 * or by running out of time. Type 5 is a hold that also ends when the finger stops moving.
 * AccountScore converts timing into a rating and points, ShowTipSymbol shows the rating and tracks
 * the combo, and the symbol model and its effect go back to the object pool. Outside guide mode, a
 * symbol left untouched for 0.3 s is shown as MISS and resets the combo.
 */
using UnityEngine;
using GameLogic.Config;
using GameLogic.Symbols;
using GameLogic.Scene.GameScene;
using GameLogic.Pool;
using GameLogic.Car;
using GameLogic.GameMain;

namespace GameLogic.Symbols
{
    class SCR_OperatorsSymbol : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake.
        /// </summary>
        public static SCR_OperatorsSymbol Instance { get; private set; }

        /// <summary>
        /// Model of the symbol being judged; DestroySymbol returns it to the pool.
        /// </summary>
        GameObject m_goSymbol = null;
        /// <summary>
        /// The one operation effect currently shown; ShowOperatorEffect returns any earlier one to
        /// the pool first.
        /// </summary>
        GameObject m_goSymbolEffect = null;
        /// <summary>
        /// Counts down from 0.3 while no hold is active; the value left when input lands selects
        /// the rating for tap and swipe symbols.
        /// </summary>
        float m_fCheckTime;
        /// <summary>
        /// Counts down from the item's fLeaveTime while holding; the item value minus this gives
        /// the time held.
        /// </summary>
        float m_fLeaveTime;
        SymbolItem m_Symbolitem;

        /// <summary>
        /// Running total across symbols; only Awake resets it.
        /// </summary>
        public int Score { get; private set; }           //成绩

        /// <summary>
        /// True while a symbol awaits judgement; each handler checks and clears it, so a symbol is
        /// scored at most once.
        /// </summary>
        bool m_bSymbol = false;
        bool m_bHold = false;

        /// <summary>
        /// When true, points are multiplied by 1.15; a MISS clears it.
        /// </summary>
        bool m_bDoubleHit = false;

        void Awake()
        {
            Score = 0;
            Instance = this;
        }

        /// <summary>
        /// Depends on the resource and car managers' Instance properties having been set in their
        /// Awake.
        /// </summary>
        void Start()
        {
            //get the parentTip object
            m_transTip = SCR_ResourcesMgr.Instance.GetChild(SCR_CarMoveMgr.Instance.gameObject, "Parent_Tip").transform;
        }

        public void InitGame()
        {
        }

        /// <summary>
        /// Rises by one for each rating other than MISS and returns to 0 on MISS.
        /// </summary>
        int m_uComboNum = 0;

        private Transform m_transTip;

        /// <summary>
        /// Resets the timers and touch flags so every symbol starts from the same state.
        /// </summary>
        public void SetCurSymbol(SymbolItem item, GameObject goSymbol)
        {
            m_goSymbol = goSymbol;
            m_fCheckTime = 0.3f;
            m_fLeaveTime = item.fLeaveTime;
            m_Symbolitem = item;
            m_bSymbol = true;
            m_bHold = false;
            isstartTouching = true;
            pauseEffect = true;
            isTouchMove = true;
        }

        private void Update()
        {
            // Idle when no symbol is awaiting judgement.
            if (m_bSymbol == false) return;
            #region 按键输入检测
            //开始触摸
            if (HVRController.m_Controller.IsTouchpadTouchDown())
            {
                OnOperaSymbol_Hit();
                OnOperaSymbol_Hold_Down();
            }

            //手指离开触摸板
            if (HVRController.m_Controller.IsTouchpadTouchUp() && m_Symbolitem.uSymbolId != 5
                && m_bHold == true)
            {
                m_bHold = false;
                OnOperaSymbol_Hold_Up(); 
            }

            // Records the first touch position once per symbol; the position is used only when the
            // query returns 0.
            if (HVRController.m_Controller.IsTouchpadTouching() && isTouchMove)
            {
                Vector2 TouchVector = new Vector2();
                if (HVRController.m_Controller.GetTouchpadTouchPos(ref TouchVector) == 0)
                {
                    touchDownPosition = TouchVector;
                }
                isTouchMove = false;
            }
            // After a 0.05 s delay, the current position is compared with the touch-down position,
            // and moving more than 0.2 counts as a swipe. From (0, 0) to (0.15, 0.15) the distance
            // is about 0.21, which is enough. The delay is reset only after a swipe.
            if (m_Symbolitem.uSymbolId == 2 && HVRController.m_Controller.IsTouchpadTouching())
            {
                delayTime -= Time.deltaTime;
                if (delayTime < 0)
                {
                    Vector2 TouchVector = new Vector2();
                    if (HVRController.m_Controller.GetTouchpadTouchPos(ref TouchVector) == 0)
                    {
                        newFramePosition = TouchVector;
                    }

                    differFramePosition = newFramePosition - touchDownPosition;
                    if (differFramePosition.magnitude > 0.2)
                    {
                        OnOperaSymbol_Line();
                        delayTime = 0.05f;
                        return;
                    }
                }
            }
            // On the first touching frame of a type 5 symbol, the hold and its effect start.
            // newFramePosition is set to (-10, -10, -10) so the first comparison cannot look
            // still, and the first sample waits 0.2 s. After that, samples are taken every 0.15 s
            // and compared with the previous one.
            if (HVRController.m_Controller.IsTouchpadTouching() && isstartTouching)
            {
                if (m_Symbolitem.uSymbolId == 5 &&pauseEffect)
                {
                    SCR_CarMoveMgr.Instance.OnGuideStartMove();
                    m_bHold = true;
                    ShowOperatorEffect(m_Symbolitem.sEffectId + "操作特效", Vector3.zero, SCR_ResourcesMgr.Instance.GetChild(SCR_CarMoveMgr.Instance.gameObject, "Fx_" + m_Symbolitem.sEffectId).transform);
                    newFramePosition = new Vector3(-10, -10, -10);
                    fCheckHoldtime = 0.2f;
                    pauseEffect = false;
                }
                oldFramePosition =  newFramePosition;
                fCheckHoldtime -= Time.deltaTime;
                if (fCheckHoldtime <= 0)
                {
                    Vector2 TouchVector = new Vector2();
                    if (HVRController.m_Controller.GetTouchpadTouchPos(ref TouchVector) == 0)
                    {
                        newFramePosition = TouchVector;
                    }

                    differFramePosition = newFramePosition - oldFramePosition;
                    // Moving less than 0.02 between samples ends a type 5 hold and scores it, and
                    // isstartTouching stops this block until the next symbol.
                    if (differFramePosition.magnitude < 0.02 && m_Symbolitem.uSymbolId == 5)
                    {
                        m_bHold = false;
                        OnOperaSymbol_Hold_Up();
                        isstartTouching = false;
                        return;
                    }
                    if(m_Symbolitem.uSymbolId == 5)
                        fCheckHoldtime = 0.15f;
                }
            }
            // Taking the finger off while holding ends the hold for types 5 and 6.
            if (!HVRController.m_Controller.IsTouchpadTouching() && m_bHold == true)
            {
                if (m_Symbolitem.uSymbolId == 5 || m_Symbolitem.uSymbolId == 6)
                {
                    
                    OnOperaSymbol_Hold_Up();
                    return;
                }
            }

            #endregion

            //计算，松手时
            if (m_bHold == true)
            {
                                
                // The remaining hold time runs down; at zero the hold is scored automatically. The
                // return keeps the miss countdown from running during a hold.
                m_fLeaveTime -= Time.deltaTime;
                if(m_fLeaveTime <= 0)
                {
                    OnOperaSymbol_Hold_Up();
                }
                return;
            }

            //计算，Hit
            m_fCheckTime -= Time.deltaTime;
            
            //显示Miss
            if (m_fCheckTime <= 0 && m_bSymbol == true && SCR_CarMoveMgr.Instance.bGuide == false)
            {
                ShowTipSymbol("MISS");
                m_bSymbol = false;
                DestroySymbol();
            }


        }

        /// <summary>
        /// 销毁符号
        /// </summary>
        void DestroySymbol()
        {
            m_fCheckTime = 0.0f;
            // Returns the model to the pool under the name stored by SetSymbolInfo.
            CSObjectPoolMgr.PushGameObject(m_goSymbol.GetComponentInChildren<SCR_SymbolItem>().SymbolName, m_goSymbol);
            m_goSymbol = null;
        }

        /// <summary>
        /// Only type 1 is handled here; its effect is attached under the car's Fx_1007 child,
        /// whatever the item's effect id is.
        /// </summary>
        void OnOperaSymbol_Hit()
        {
            //按键按下
            if(m_bSymbol && m_Symbolitem.uSymbolId == 1)
            {
                m_bSymbol = false;
                AccountScore();

                //实例化操作特效
                ShowOperatorEffect(m_Symbolitem.sEffectId + "操作特效", Vector3.zero, SCR_ResourcesMgr.Instance.GetChild(SCR_CarMoveMgr.Instance.gameObject, "Fx_" + 1007).transform);
                
                //销毁按键符号
                DestroySymbol();
            }
        }

        /// <summary>
        /// Only type 2 is handled here; its effect is placed at the symbol's world position instead
        /// of on the car.
        /// </summary>
        void OnOperaSymbol_Line()
        {
            if(m_bSymbol && m_Symbolitem.uSymbolId == 2)
            {
                m_bSymbol = false;
                AccountScore();

                //实例化操作特效
                ShowOperatorEffect(m_Symbolitem.sEffectId + "操作特效", m_Symbolitem.vecPos);
                
                //销毁按键符号
                DestroySymbol();
            }
        }

        /// <summary>
        /// Hold types 4 and 5 start the hold, tell the car manager to start moving, and attach the
        /// effect under the car's child named after the effect id.
        /// </summary>
        void OnOperaSymbol_Hold_Down()
        {
            if(m_bSymbol)
            {
                if(m_Symbolitem.uSymbolId == 4 || m_Symbolitem.uSymbolId == 5)
                {
                    SCR_CarMoveMgr.Instance.OnGuideStartMove();
                    m_bHold = true;
                    
                    //实例化操作特效
                    ShowOperatorEffect(m_Symbolitem.sEffectId + "操作特效", Vector3.zero, SCR_ResourcesMgr.Instance.GetChild(SCR_CarMoveMgr.Instance.gameObject, "Fx_" + m_Symbolitem.sEffectId).transform);
                }
            }
        }

        /// <summary>
        /// Expects m_goSymbolEffect to have been set when the hold started, because it is pushed
        /// back to the pool without a null check.
        /// </summary>
        void OnOperaSymbol_Hold_Up()
        {
            if (m_bSymbol)
            {
                if (m_Symbolitem.uSymbolId == 4 || m_Symbolitem.uSymbolId == 5)
                {
                    AccountScore();
                    m_bSymbol = false;

                    CSObjectPoolMgr.PushGameObject(m_goSymbolEffect.name, m_goSymbolEffect);
                    m_goSymbolEffect = null;
                    
                    //销毁按键符号
                    DestroySymbol();
                }
            }
        }

        #region 计分
        /// <summary>
        /// Spawns the rating prefab under Parent_Tip and updates the combo. In guide mode, PERFECT
        /// completes the step and removes the item, while any other rating hides the guide and
        /// restarts movement. Both paths then call RefreshGuideGame, so after a non-PERFECT rating
        /// the same item is shown again.
        /// </summary>
        void ShowTipSymbol(string sName)
        {
            if(sName == "MISS")
            {
                m_bDoubleHit = false;
                m_uComboNum = 0;
            }
            else
            {
                m_uComboNum++;
            }
            GameObject goTipItem = SCR_ResourcesMgr.Instance.CreateGameObject(sName, Vector3.zero, Quaternion.identity);
            goTipItem.transform.parent = m_transTip;
            goTipItem.transform.localPosition = Vector3.zero;
            goTipItem.transform.localEulerAngles = Vector3.zero;

            SCR_CarMoveMgr.Instance.ChangeShowEffects(m_uComboNum);
            if (m_uComboNum > 1)
            {
                // The counter appears only from a combo of 2 upward.
                ShowCombo();
            }

            if(SCR_CarMoveMgr.Instance.bGuide)
            {
                
                if(sName == "PERFECT")
                {
                    SCR_CarMoveMgr.Instance.OnFinishCurGuide();
                    SCR_RefreshSymbolMgr.Instance.RemoveFinishGuide(m_Symbolitem);
                }
                else
                {
                    SCR_CarMoveMgr.Instance._GameGuide.HideGuide();
                    SCR_CarMoveMgr.Instance.OnGuideStartMove();
                }
                SCR_RefreshSymbolMgr.Instance.RefreshGuideGame();
            }
        }

        /// <summary>
        /// Shows the combo counter. Each digit object under COMBO has one child per digit value,
        /// and child i is active when the digit equals i.
        /// </summary>
        void ShowCombo()
        {
            GameObject goTipItem = SCR_ResourcesMgr.Instance.CreateGameObject("COMBO", Vector3.up * 2.1f, Quaternion.identity);
            goTipItem.transform.parent = m_transTip;
            goTipItem.transform.localPosition = Vector3.up * -2.1f;
            goTipItem.transform.localEulerAngles = Vector3.zero;

            Transform trans3Num = goTipItem.transform.Find("百");
            Transform trans2Num = goTipItem.transform.Find("十");
            Transform trans1Num = goTipItem.transform.Find("个");
            



            // A combo of 123 shows all three digits at x -0.87, 0.03 and 0.93; 45 shows two at
            // -0.59 and 0.59; 7 shows one at 0.03.
            bool b3Num = m_uComboNum / 100 > 0;
            bool b2Num = (m_uComboNum / 10) > 0;
            trans3Num.gameObject.SetActive(b3Num);
            trans2Num.gameObject.SetActive(b2Num);
            if (b3Num)
            {
                
                trans3Num.localPosition = Vector3.right * -0.87f + Vector3.up * 0.53f;
                
                trans2Num.localPosition = Vector3.right * 0.03f + Vector3.up * 0.53f;
                
                trans1Num.localPosition = Vector3.right * 0.93f + Vector3.up * 0.53f;
                int num = (m_uComboNum / 100);
                for (int i = 0; i < trans3Num.childCount; i++)
                {
                    trans3Num.GetChild(i).gameObject.SetActive(num == i);
                }
            }
            if (b2Num)
            {

                if (!b3Num)
                {
                    trans2Num.localPosition = Vector3.right * -0.59f + Vector3.up * 0.53f;
                    trans1Num.localPosition = Vector3.right * 0.59f + Vector3.up * 0.53f;
                }
                int num = m_uComboNum / 10 % 10;
                for (int i = 0; i < trans2Num.childCount; i++)
                {
                    trans2Num.GetChild(i).gameObject.SetActive(num == i);
                }
            }
            if (!b3Num && !b2Num)
            {
                trans1Num.localPosition = Vector3.right * 0.03f + Vector3.up * 0.53f;
            }
            int num1 = m_uComboNum % 10;
            for (int i = 0; i < trans1Num.childCount; i++)
            {
                trans1Num.GetChild(i).gameObject.SetActive(num1 == i);
            }

        }

        /// <summary>
        /// Base points are 80 for type 1 and 110 for other types. Holds earn 150 (type 4) or 190
        /// (type 5) per second held, truncated. A type 4 hold of 2 s released with 0.5 s left is
        /// held 1.5 s and earns 225, rated GOOD.
        /// </summary>
        void AccountScore()
        {
            float fScore = (m_Symbolitem.uSymbolId == 1 ? 80 : 110);

            //按键按住分数
            float fHeldTime = m_Symbolitem.fLeaveTime - m_fLeaveTime;
            if (m_Symbolitem.uSymbolId == 4)
            {
                fScore = (int)(150f * fHeldTime);
            }
            else if(m_Symbolitem.uSymbolId == 5)
            {
                fScore = (int)(190f * fHeldTime);
            }
            //计算时间的倍率(PERFECT-BONUS)

            float fRatio = 1.0f;
            string sName = "GOOD";
            // For taps, the window counts down from 0.3: input within the first 0.1 s leaves at
            // least 0.2 and is BAD (×0.7). A remainder from 0.1 up to 0.2 is PERFECT (×1.2), so a
            // type 1 tap with 0.15 left scores 96. Below 0.1 is GOOD (×1). In guide mode the
            // countdown keeps running below zero, so late input there rates PERFECT.
            if (m_Symbolitem.uSymbolId == 1 || m_Symbolitem.uSymbolId == 2)
            {
                //点击输入
                if (m_fCheckTime < 0.1f)
                {
                    sName = "GOOD";
                    if(SCR_CarMoveMgr.Instance.bGuide)
                    {
                        fRatio = 1.2f;
                        sName = "PERFECT";
                    }
                }
                else if (m_fCheckTime >= 0.1f && m_fCheckTime < 0.2f)
                {
                    fRatio = 1.2f;
                    sName = "PERFECT";
                }
                else if (m_fCheckTime >= 0.2f)
                {
                    fRatio = 0.7f;
                    sName = "BAD";
                }
                
            }
            else
            {
                //长按输入
                if (m_fLeaveTime < 0.3f)
                {
                    fRatio = 1.2f;
                    sName = "PERFECT";
                }
                else if (m_fLeaveTime >= 0.3f && m_fLeaveTime < 0.6f)
                {
                    sName = "GOOD";
                }
                else if (m_fLeaveTime >= 0.6f)
                {
                    fRatio = 0.7f;
                    sName = "BAD";
                }
            }

            //是否是双击时，分数是否翻倍。
            if (m_bDoubleHit == true)
            {
                // Both branches truncate to int after multiplying.
                Score += (int)(fScore * fRatio * 1.15f);
            }
            else
            {
                Score += (int)(fScore * fRatio);
            }

            //显示识别
            ShowTipSymbol(sName);
        }
        #endregion



        #region 实例化操作特效

        /// <summary>
        /// Only one effect exists at a time. The instance is renamed to its pool name so
        /// HideOperatorEffect and OnOperaSymbol_Hold_Up can push it back by name. With a parent it
        /// is snapped to the parent's origin and rotation; without one it is placed at the world
        /// position.
        /// </summary>
        void ShowOperatorEffect(string sEffectName, Vector3 pos, Transform transParent = null)
        {
            if (m_goSymbolEffect != null)
            {
                HideOperatorEffect();
            }
            m_goSymbolEffect = CSObjectPoolMgr.GetGameObject(sEffectName, false);

            m_goSymbolEffect.name = sEffectName;
            if (transParent == null)
            {
                m_goSymbolEffect.transform.position = pos;
            }
            else
            {
                m_goSymbolEffect.transform.parent = transParent;
                m_goSymbolEffect.transform.localPosition = Vector3.zero;
                m_goSymbolEffect.transform.localEulerAngles = Vector3.zero;
            }
        }

        void HideOperatorEffect()
        {
            if (m_goSymbolEffect != null)
            {
                CSObjectPoolMgr.PushGameObject(m_goSymbolEffect.name, m_goSymbolEffect);
                m_goSymbolEffect = null;
            }
        }

        #endregion

        /// <summary>
        /// Check for No.5 Symbol
        /// if it's a single tap.
        /// </summary>
        void DelayCheck_Symbol5()
        {
            if (m_Symbolitem.uSymbolId == 5 && differFramePosition == Vector3.zero)
            {
                m_bHold = false;
                OnOperaSymbol_Hold_Up();
            }
        }

        /// <summary>
        /// Delay before the swipe check runs, reset to 0.05 s after each swipe.
        /// </summary>
        private float            delayTime = 0.05f;

        //======================================================
        #region Operation of Touch Pad
        //Touch down position
        Vector3 touchDownPosition;

        //End position of slide
        Vector3 newFramePosition = new Vector3(-10, -10, -10);

        /// <summary>
        /// Previous touch sample, used by the type 5 stillness check.
        /// </summary>
        Vector3 oldFramePosition;
        Vector3 differFramePosition;
        
        /// <summary>
        /// Interval between stillness samples: 0.2 s for the first, 0.15 s after that.
        /// </summary>
        float             fCheckHoldtime = 0.15f;
        /// <summary>
        /// Stays true until a type 5 hold has started, so that start block runs once per symbol.
        /// </summary>
        private bool      pauseEffect = true;

        #region No.5 Symbol’s time information
        /// <summary>
        /// Cleared once stillness has ended a type 5 hold, which stops the continuous-touch block.
        /// </summary>
        private bool    isstartTouching = true;

        #endregion

        /// <summary>
        /// Makes the touch-down position be captured only once per symbol.
        /// </summary>
        private bool     isTouchMove = true;

        #endregion

    }


}
