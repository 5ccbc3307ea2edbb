/*
 * Shows one stage-select button as locked or unlocked from saved progress. Start looks up the
 * previous stage's saved rating and compares it with that stage's configured UnLockLevel. The
 * outcome sets StageLock, picks the lock or unlock panel, and prepares the warning text that
 * ShowWarn later shows for three seconds. Unlocked buttons also show the stage's saved best score
 * and rating sprite.
 */
using GameLogic.Car;
using GameLogic.Config;
using GameLogic.GameMain;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using GameLogic.Pool;
using GameEngine.SaveData;

namespace GameLogic.UI
{
    /// <summary>
    /// 用于处理GameMainScene界面的关卡选择按钮
    /// </summary>
    class SCR_StageBtnType : SCR_BtnType
    {
        public int _Chapter;

        public int _Stage;

        public GameObject _goLock;

        public GameObject _goUnLock;

        public Text _textScore;

        public Image _Level;

        public Text _text_En_Name_UnLock;

        public Text _text_En_Name_Lock;

        public Text unLockChinese;

        public GameObject _goWarn;

        public bool StageLock { get; private set; }

        /// <summary>
        /// Indexed by rating number: 1 to 5 give D, C, B, A and S. Index 0 is empty.
        /// </summary>
        String[] m_arrLevel = new String[] { String.Empty, "D", "C", "B", "A", "S" }; 

        /// <summary>
        /// _goSelectEffect comes from the base class and starts hidden. Both name texts get the
        /// stage number in the language chosen by Global.IsChinese.
        /// </summary>
        void Awake()
        {
            _goSelectEffect.SetActive(false);
            try
            {
                if (Global.IsChinese)
                {
                    _text_En_Name_UnLock.text = "第" + _Stage + "关";
                    _text_En_Name_Lock.text = "第" + _Stage + "关";
                }
                else
                {
                    _text_En_Name_UnLock.text = "NO." + _Stage;
                    _text_En_Name_Lock.text = "NO." + _Stage;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                Debug.Log("Awake Error");
                throw;
            }
        }

        IEnumerator WaitForData(int i,int j)
        {
            bool getValue = false;

            while (!getValue)
            {
                try
                {
                    if (CSSaveData.readData("关卡" + i + "_" + j + "等级") != null)
                    {
                        getValue = true;
                    }
                }
                catch (Exception)
                {
                    Debug.LogError("获取失败");
                    throw;
                }
                yield return null;
            }
        }

        void Start()
        {
            StageLock = false;
            //获取当前关解锁等级
            try
            {
                unLockChinese.text = Global.IsChinese ? "未解锁" : "UnLock";

                // Stage 1 of a chapter follows stage 4 of the prior chapter, except chapter 1
                // stage 1, which follows chapter 0 stage 1. For example, 2_1 follows 1_4, 1_1
                // follows 0_1, and 3_2 follows 3_1.
                int uLastStage = (_Stage == 1) ? ((_Chapter == 1) ? 1 : 4) : (_Stage - 1);
                int uLastChp = (_Stage == 1) ? (_Chapter - 1) : _Chapter;

                String strLastLevel = CSSaveData.readData("关卡" + uLastChp + "_" + uLastStage + "等级");
                CSChapterCfg csData = CSChapterCfg.GetData(uLastChp, uLastStage);
                //第一章首关
                if (_Chapter == 0 && _Stage == 1)
                {
                    // Chapter 0 stage 1 is always unlocked, whatever is saved.
                    StageLock = false;

                    SetStageUnLockState();
                }

                else
                {
                    // 如果低于解锁等级
                    if (strLastLevel == string.Empty || int.Parse(strLastLevel) < int.Parse(csData.UnLockLevel))
                    {
                        // The warning names the rating needed on the previous stage; for example,
                        // UnLockLevel 3 shows C. It is hidden again right after, so it appears
                        // only through ShowWarn.
                        _goWarn.SetActive(true);//未解锁时候显示警告
                        _goWarn.transform.Find("EN_Label_Level").GetComponent<Text>().text = Global.IsChinese ? "在上一关获得 <color=#ff0000>" + m_arrLevel[int.Parse(csData.UnLockLevel)] + "</color> 才能解锁此关" : "Get <color=#ff0000>" + m_arrLevel[int.Parse(csData.UnLockLevel)] + "</color> on previous mission to Unlock";
                        StageLock = true;

                        SetStageLockState();
                        _goWarn.SetActive(false);
                    }
                    else
                    {
                        StageLock = false;
                        SetStageUnLockState();
                        _goWarn.SetActive(false);

                        // On an unlocked stage 4, the warning stays visible while the stage's own
                        // saved rating is below its UnLockLevel, naming the rating needed for the
                        // next chapter.
                        if (_Stage == 4)
                        {
                            CSChapterCfg csData2 = CSChapterCfg.GetData(_Chapter, _Stage);

                            Debug.LogError("Start1.2");
                            String strSavedLevel = CSSaveData.readData("关卡" + _Chapter + "_" + _Stage + "等级");
                            //如果低于解锁等级
                            if (strSavedLevel == string.Empty || int.Parse(strSavedLevel) < int.Parse(csData2.UnLockLevel))
                            {
                                _goWarn.SetActive(true);//未解锁时候显示警告
                                _goWarn.transform.Find("EN_Label_Level").GetComponent<Text>().text =
                                    Global.IsChinese ? "此关获得 <color=#ff0000>" + m_arrLevel[int.Parse(csData2.UnLockLevel)] + "</color> 解锁下一章" : "Get <color=#ff0000>" + m_arrLevel[int.Parse(csData2.UnLockLevel)] + "</color> to Unlock next chapter";
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, such as a saved value int.Parse cannot read, is logged and
                // rethrown.
                Debug.LogError("Start Error");
                throw;
            }
        }

        /// <summary>
        /// 设置界面为未解锁状态
        /// </summary>
        void SetStageLockState()
        {
            _goLock.SetActive(StageLock);
            _goUnLock.SetActive(!StageLock);
        }

        /// <summary>
        /// 设置界面为解锁状态
        /// </summary>
        void SetStageUnLockState()
        {
            // Both state methods toggle the same two panels from StageLock. This one also fills in
            // the saved score and rating.
            _goLock.SetActive(StageLock);
            _goUnLock.SetActive(!StageLock);

            String strScore = CSSaveData.readData("关卡" + _Chapter + "_" + _Stage + "分数");
            String strSavedLevel =  CSSaveData.readData("关卡" + _Chapter + "_" + _Stage + "等级");
            // Missing data shows score 0 and sprite key "0", so dictLevelImage needs keys "0" to
            // "5".
            strSavedLevel = strSavedLevel == string.Empty ? "0" : strSavedLevel;
            _textScore.text = strScore == string.Empty ? "0" : strScore;
            _Level.sprite = SCR_UISpriteAtls.Instance.dictLevelImage[strSavedLevel];

        }

        public void ShowWarn()
        {
            _goWarn.SetActive(true);
            // A pending hide is cancelled first, so repeated calls restart the three-second timer
            // instead of hiding early.
            if (IsInvoking("HideWarn"))
            {
                CancelInvoke("HideWarn");
            }
            Invoke("HideWarn", 3);
        }

        void HideWarn()
        {
            _goWarn.SetActive(false);
        }
    }
}
