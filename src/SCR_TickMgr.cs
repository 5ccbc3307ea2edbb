/*
 * Every SCR_TickMgr's Awake creates a CSTickMgr, adds it to a shared static list and stores it in
 * a static field. The static RegisterTick and UnRegisterTick use that field, which holds the most
 * recently created manager. Each instance's FixedUpdate ticks every manager in the list. OnDestroy
 * resets them all, then removes the manager held in the static field.
 */
using UnityEngine;
using System.Collections.Generic;

using GameEngine.Tick;

public class SCR_TickMgr : MonoBehaviour 
{
    private static List<CSTickMgr> ms_lstTickMgr = new List<CSTickMgr>();
    private static CSTickMgr m_tickMgr = null;

    public SCR_TickMgr()
    {
    }
    void Awake()
    {
        m_tickMgr = new CSTickMgr();
        ms_lstTickMgr.Add(m_tickMgr);
    }


    void FixedUpdate()
    {
        for(int i = 0;i < ms_lstTickMgr.Count;i++)
        {
            ms_lstTickMgr[i].OnTick();
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < ms_lstTickMgr.Count; i++)
        {
            ms_lstTickMgr[i].Reset();
        }
        ms_lstTickMgr.Remove(m_tickMgr);
    }

    public static void RegisterTickMgr(CSTickMgr tickMgr)
    {
        // A manager already in the list is not added again; a warning is logged instead.
        if(ms_lstTickMgr.Contains(tickMgr))
        {
            Debug.LogWarning("多次注册CSTickMgr");
            return;
        }
        ms_lstTickMgr.Add(tickMgr);
    }

    public static void RemoveTickMgr(CSTickMgr tickMgr)
    {
        ms_lstTickMgr.Remove(tickMgr);
    }

    public static CSTick RegisterTick(TickDelegate func, int uTickInterval)
    {
        // Needs an Awake to have run first, since m_tickMgr stays null until then.
        return m_tickMgr.RegisterTick(func, uTickInterval);
    }
    public static void UnRegisterTick(CSTick tick)
    {
        m_tickMgr.UnRegisterTick(tick);
    }
}
