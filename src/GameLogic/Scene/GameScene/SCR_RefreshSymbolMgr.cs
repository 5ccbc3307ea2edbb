/*
 * Builds a level's road and the timeline of symbols from config, then spawns symbol models as
 * level time passes. StartRefresh reads the current chapter and stage, walks the symbol entries in
 * key order, lays straight road pieces and special pieces (slopes and turns) end to end, and
 * records a SymbolItem with position and times for every ordinary entry. Distance along the road
 * is 15 units per second of level time. Outside guide mode, Update spawns pooled models ahead of
 * their born time and drops them from the pending list. In guide mode RefreshGuideGame shows only
 * the earliest pending item near the car, and it stays pending until RemoveFinishGuide removes it.
 */
using UnityEngine;
using System.Collections.Generic;
using GameEngine;
using GameLogic.GameMain;
using GameLogic.Config;
using GameLogic.Pool;
using GameLogic.Symbols;
using GameLogic.Car;

namespace GameLogic.Scene.GameScene
{
    class SCR_RefreshSymbolMgr:MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake; other scripts reach this manager through it.
        /// </summary>
        public static SCR_RefreshSymbolMgr Instance { get; set; }
        public int _ID;
        /// <summary>
        /// Symbols not yet spawned; StartRefresh fills it, and NormalGame or RemoveFinishGuide
        /// drains it.
        /// </summary>
        List<SymbolItem> m_lstItem = null;                //所有数据
        /// <summary>
        /// Transforms of spawned symbol models; NormalGame and RefreshGuideGame add to it, and
        /// RemoveSymbols takes entries out.
        /// </summary>
        public List<Transform> lstItemShow { get; private set; }          //已实例化的物体
        /// <summary>
        /// Every road piece created by StartRefresh, all parented under m_goParent.
        /// </summary>
        List<GameObject> m_lstRoad = null;
        GameObject m_goParent = null;
        /// <summary>
        /// Most recent special road piece, used to place symbols that fall inside the span it
        /// covers.
        /// </summary>
        SCR_SpecialRoad m_road = null;

        /// <summary>
        /// Z coordinate of every type-3 road piece, rebuilt on each StartRefresh.
        /// </summary>
        public List<float> lstQuan { get; private set; }

        /// <summary>
        /// NormalGame does nothing until StartRefresh sets this.
        /// </summary>
        bool m_bRefresh = false;                        //关卡开始

        /// <summary>
        /// Time.time at the end of StartRefresh; symbol born times are measured from it.
        /// </summary>
        public float m_fTime;


        void Awake()
        {
            Instance = this;
            m_lstItem = new List<SymbolItem>();
            lstItemShow = new List<Transform>();
            m_lstRoad = new List<GameObject>();
            // Empty container object that all road pieces are parented to.
            m_goParent = new GameObject("Parent_Roads");
        }

        /// <summary>
        /// 开启刷新
        /// </summary>
        public void StartRefresh(Vector3 vecPos)
        {
            // The chapter config row gives StateId, which prefixes the road prefab names, and
            // StageId, which selects the symbol table.
            int nChapter = CSGameApp.Instance.GameState.GameChapter;
            CSChapterCfg ChapterItem = CSChapterCfg.GetData(nChapter, CSGameApp.Instance.GameState.GameStage);

            int nLevelID = ChapterItem.StateId;
            Dictionary<int, CSSymbolCfg> dicItem = CSSymbolCfg.GetData(ChapterItem.StageId);
            //刷新数据初始化
            m_lstItem.Clear();

            lstQuan = new List<float>();
            //刷新场景初始化
            GameObject go = null;
            // Start point and rotation for the next straight piece; they move forward each time a
            // special piece is placed.
            Vector3 vecRoadPos = vecPos;
            Vector3 vecRoadEuler = Vector3.zero;
            // fOldTime is the time at which the current straight segment begins; fOldFade is the
            // time span the previous special piece covers, and positions are offset past it.
            float fOldTime = 0;
            float fOldFade = 0;
            int numSymbols = 0;

            

            //数据初始化
            for (int i = 1; i <= dicItem.Count; i++)
            {
                if (dicItem.ContainsKey(i))
                {
                    CSSymbolCfg item = dicItem[i];
                    // Time elapsed since the start of the current straight segment.
                    float fDisTime = item.Time - fOldTime;
                    // A straight piece is created only when the first entry after a special piece
                    // (or the first entry overall) is reached.
                    if (go == null)
                    {
                        go = SCR_ResourcesMgr.Instance.CreateGameObject( nLevelID + "跑道特效", vecRoadPos, Quaternion.identity);
                        go.transform.parent = m_goParent.transform;
                        go.transform.eulerAngles = vecRoadEuler;
                        m_lstRoad.Add(go);
                    }
                    // TurnFlag -1 marks an ordinary symbol; any other value ends the current
                    // straight and inserts a special piece.
                    if (item.TurnFlag == -1)
                    {
                        numSymbols++;
                        // The symbol is placed along -forward at 15 units per second, past the
                        // part covered by the previous special piece. For example, with a segment
                        // start at 10 s, a symbol at 14 s and fOldFade 2.5, the offset is (4 -
                        // 2.5) × 15 = 22.5 units.
                        Vector3 vecPos1 = vecRoadPos - go.transform.forward * (fDisTime - fOldFade) * 15f;

                        // A symbol that falls within the special piece's own span takes its
                        // position from that piece instead.
                        if (fDisTime <= fOldFade && fOldFade != 0)
                        {
                            vecPos1 = m_road.GetRoadPos(fDisTime,fOldFade);
                        }
                        SymbolItem itemSymbol = new SymbolItem();
                        itemSymbol.uId = item.StageId;
                        itemSymbol.uSymbolId = item.Type;
                        // Lifted 0.1 units so the model sits slightly above the road surface.
                        itemSymbol.vecPos = vecPos1 + Vector3.up * 0.1f;
                        itemSymbol.fBornTime = item.Time;
                        itemSymbol.fLeaveTime = item.LeaveTime;
                        itemSymbol.sEffectId = item.EffectId;
                        itemSymbol.vecDir = go.transform.forward;
                        m_lstItem.Add(itemSymbol);
                        // Stretches the current straight using the symbol's absolute time, with an
                        // extra 50 units (999 in guide mode); a symbol at 8 s gives a z scale of 1
                        // + 119 + 50 = 170. A following special piece trims it back in the branch
                        // below.
                        if (i <= dicItem.Count)
                        {
                            if(!SCR_CarMoveMgr.Instance.bGuide)
                                go.transform.localScale = Vector3.one + Vector3.forward * (item.Time * 15f - 1f + 50f);
                            else
                                go.transform.localScale = Vector3.one + Vector3.forward * (item.Time * 15f - 1f + 999f);
                        }
                    }
                    else
                    {
                        // Trims the straight to the segment length: (fDisTime - fOldFade) × 15 - 1
                        // added to a z scale of 1. The special piece is then placed at the far end
                        // of the straight.
                        go.transform.localScale = Vector3.one + Vector3.forward * ((fDisTime - fOldFade) * 15f - 1f);
                        Vector3 vecPosRoad = go.transform.position - go.transform.forward * ((fDisTime - fOldFade) * 15f);
                        string sName = string.Empty;
                        if (item.TurnFlag == 1)
                        {
                            //下坡
                            fOldFade = 2.5f;
                            sName = nLevelID + "下坡跑道特效";
                            // For slopes the next straight starts 36 units further along -forward,
                            // and fOldFade records the 2.5 s the slope covers.
                            vecRoadPos = vecPosRoad - go.transform.forward * 36f;
                        }
                        else if (item.TurnFlag == 2)
                        {
                            //上坡
                            fOldFade = 2.5f;
                            sName = nLevelID + "上坡跑道特效";
                            vecRoadPos = vecPosRoad - go.transform.forward * 36f;

                            
                        }
                        else if (item.TurnFlag == 3)
                        {
                            // Type 3 covers 4.96 s, is raised by 0.155 units, and its z position
                            // is recorded in lstQuan.
                            fOldFade = 4.96f;
                            vecPosRoad += Vector3.up * 0.155f;
                            sName = nLevelID + "转弯跑道特效";
                            lstQuan.Add(vecPosRoad.z);
                        }
                        else if (item.TurnFlag == 4)
                        {
                            //左转
                            fOldFade = 0.26f;
                            // Left and right turns each cover 0.26 s.
                            sName = nLevelID + "左转跑道特效";
                        }
                        else if (item.TurnFlag == 5)
                        {
                            //右转
                            fOldFade = 0.26f;
                            sName = nLevelID + "右转跑道特效";

                            
                        }
                        go = SCR_ResourcesMgr.Instance.CreateGameObject(sName, vecPosRoad, Quaternion.identity);
                        go.transform.eulerAngles = vecRoadEuler;
                        go.transform.parent = m_goParent.transform;
                        // Kept so later symbols inside this piece's span can be placed with
                        // GetRoadPos.
                        m_road = go.GetComponent<SCR_SpecialRoad>();
                        // Turn pieces supply the next start point and rotation from their
                        // End_Point child; slopes keep the start point computed above and take
                        // over the piece's rotation.
                        if (item.TurnFlag == 4 || item.TurnFlag == 5 || item.TurnFlag == 3)
                        {
                            vecRoadPos = go.transform.Find("End_Point").position;
                            vecRoadEuler = go.transform.Find("End_Point").eulerAngles;
                        }
                        else
                        {
                            vecRoadEuler = go.transform.eulerAngles;
                        }
                        m_lstRoad.Add(go);
                        // Later fDisTime values are measured from this entry's time; if the first
                        // entry is a special piece, it counts as time 0.
                        fOldTime = (i != 1 ? item.Time : 0);
                        // Clearing go makes the next ordinary entry create a fresh straight piece.
                        go = null;
                    }
                }
            }


            // An extra straight is created at the world origin with a z scale of 1 - 50 = -49,
            // which mirrors it along its local z. It is neither parented nor added to m_lstRoad.
            go = SCR_ResourcesMgr.Instance.CreateGameObject(nLevelID + "跑道特效", Vector3.zero, Quaternion.identity);
            go.transform.localScale = Vector3.one - Vector3.forward * 50;

            

            // Passes the count of ordinary symbols to the car manager.
            SCR_CarMoveMgr.Instance.uNum = numSymbols;

            m_bRefresh = true;
            m_fTime = Time.time;
            // In guide mode, no timed spawning happens; the first symbol is shown at once.
            if(SCR_CarMoveMgr.Instance.bGuide)
            {
                //第一个物体出现
                RefreshGuideGame();
            }
        }

        /// <summary>
        /// 停止刷新
        /// </summary>
        public void StopRefresh()
        {

        }
        
        /// <summary>
        /// Spawns every pending symbol whose born time is less than 4 s away; one at 10 s appears
        /// once 6 s have passed, and several can appear in the same frame.
        /// </summary>
        void NormalGame()
        {
            if (m_bRefresh)
            {
                List<SymbolItem> lstTempItem = new List<SymbolItem>();
                //查看数据是否满足开启条件
                for (int i = 0; i < m_lstItem.Count; i++)
                {
                    if (Time.time - m_fTime + 4f >= m_lstItem[i].fBornTime)
                    {
                        //出现符号刷新   
                        string sName = m_lstItem[i].uSymbolId + "符号模型";
                        // Models are pooled under the symbol type id followed by the model suffix;
                        // the same name is stored on the model so it can be returned to the pool
                        // later.
                        GameObject goSymbol = CSObjectPoolMgr.GetGameObject(sName, false);

                        goSymbol.transform.position = m_lstItem[i].vecPos;
                        goSymbol.transform.forward = m_lstItem[i].vecDir;

                        // Hold symbols (types 4 and 5) are stretched by 15 × fLeaveTime - 1 along
                        // z, so a 2 s hold gives a z scale of 30. Start and End are detached while
                        // the scale changes so their own size is kept; End is then moved back by
                        // 15 × fLeaveTime local units.
                        if (m_lstItem[i].uSymbolId == 4 || m_lstItem[i].uSymbolId == 5)
                        {
                            Transform transEnd = goSymbol.transform.Find("End");
                            Transform transStart = goSymbol.transform.Find("Start");
                            transEnd.parent = null;
                            transStart.parent = null;
                            goSymbol.transform.localScale = Vector3.one;
                            goSymbol.transform.localScale += Vector3.forward * (15f * m_lstItem[i].fLeaveTime - 1f);
                            transStart.parent = goSymbol.transform;
                            transEnd.parent = goSymbol.transform;
                            transEnd.localPosition += Vector3.back * (15 * m_lstItem[i].fLeaveTime);
                        }
                        // Gives the model's SCR_SymbolItem the data and the pool name that later
                        // handlers read.
                        goSymbol.GetComponentInChildren<SCR_SymbolItem>().SetSymbolInfo(m_lstItem[i], sName);
                        lstItemShow.Add(goSymbol.transform);
                        // Spawned items are collected and removed after the loop, so removal does
                        // not shift the indices still being walked.
                        lstTempItem.Add(m_lstItem[i]);
                    }
                }

                //删除创建出来的数据。
                for (int i = 0; i < lstTempItem.Count; i++)
                {
                    m_lstItem.Remove(lstTempItem[i]);
                    
                }

                lstTempItem.Clear();
            }
        }


        /// <summary>
        /// Finds the pending item with the earliest born time (on a tie the later one wins because
        /// of &gt;=) and spawns it 45 units (15 × 3) along -z from the car. The item is not removed
        /// here, so repeated calls show it again until RemoveFinishGuide takes it out.
        /// </summary>
        public void RefreshGuideGame()
        {
            // With nothing pending, nothing is shown.
            if (m_lstItem.Count <= 0)
                return;
            SymbolItem itemSymbol = m_lstItem[0];
            float tempTime = m_lstItem[0].fBornTime;
            for(int i =1 ; i < m_lstItem.Count;i++)
            {
                if (tempTime >= m_lstItem[i].fBornTime)
                {
                    tempTime = m_lstItem[i].fBornTime;
                    itemSymbol = m_lstItem[i];
                }
            }
            {
                string sName = itemSymbol.uSymbolId + "符号模型";
                GameObject goSymbol = CSObjectPoolMgr.GetGameObject(sName, false);

                goSymbol.transform.position = SCR_CarMoveMgr.Instance.transform.position - Vector3.forward * 15f * 3f;
                goSymbol.transform.forward = itemSymbol.vecDir;

                if (itemSymbol.uSymbolId == 4 || itemSymbol.uSymbolId == 5)
                {
                    Transform transEnd = goSymbol.transform.Find("End");
                    Transform transStart = goSymbol.transform.Find("Start");
                    transEnd.parent = null;
                    transStart.parent = null;
                    goSymbol.transform.localScale = Vector3.one;
                    goSymbol.transform.localScale += Vector3.forward * (15f * itemSymbol.fLeaveTime - 1f);
                    transStart.parent = goSymbol.transform;
                    transEnd.parent = goSymbol.transform;
                    transEnd.localPosition += Vector3.back * (15 * itemSymbol.fLeaveTime);
                }
                goSymbol.GetComponentInChildren<SCR_SymbolItem>().SetSymbolInfo(itemSymbol, sName);
                lstItemShow.Add(goSymbol.transform);
            }
        }

        /// <summary>
        /// Removes the guide item once it has been cleared with PERFECT, so the next
        /// RefreshGuideGame picks the following one.
        /// </summary>
        public void RemoveFinishGuide(SymbolItem item)
        {
            if(m_lstItem.Contains(item))
            {
                m_lstItem.Remove(item);
            }
        }

        void Update()
        {
            // In guide mode, spawning is driven only by RefreshGuideGame.
            if (!SCR_CarMoveMgr.Instance.bGuide)
                NormalGame();
        }


        /// <summary>
        /// 移除符号模型
        /// </summary>
        /// <param name="trans"></param>
        public void RemoveSymbols(Transform trans)
        {
            // Removing a transform that is not in the list has no effect.
            lstItemShow.Remove(trans);
        }
    }
}
