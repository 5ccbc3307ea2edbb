using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameEngine.List;

namespace GameEngine.Tick
{
    /// <summary>
    /// A pooled periodic callback. ring is the absolute lap of the slot wheel and slotPos the slot
    /// within it. loan carries the milliseconds left over from rounding waits to whole slots.
    /// </summary>
    public class CSTick
    {
        /// <summary>
        /// A ThreadStatic initializer runs only on the thread that first uses the type; on any
        /// other thread this queue is null.
        /// </summary>
        [ThreadStatic]
        private static Queue<CSTick> ms_lstTickCache = new Queue<CSTick>();
        private TickDelegate m_tickFunc;//执行函数
        private int m_uInterval;//倒数间隔
        private int m_uRing;//环
        private int m_uSlotPos;//环的位置
        private int m_uLoan;//借贷
        private bool m_bInvalid;//是否失效
        private bool m_bNewTick;//是否是新的

        private CSTick(TickDelegate func, int uInterval)
        {
            Reset(func, uInterval);
        }

        private void Reset(TickDelegate func, int uInterval)
        {
            m_tickFunc = func;
            m_uInterval = uInterval;
            m_bInvalid = false;
            m_bNewTick = true;
        }

        /// <summary>
        /// Reuses a tick freed by OnDestroy when one is queued. Reset marks it new, so an OnTick
        /// pass still holding it will not re-add it.
        /// </summary>
        public static CSTick CreateTickTmp(TickDelegate func, int uInterval)
        {
            if (ms_lstTickCache.Count == 0)
            {
                return new CSTick(func, uInterval);
            }
            CSTick tick = ms_lstTickCache.Dequeue();
            tick.Reset(func, uInterval);
            return tick;
        }

        //tick一次
        public bool OnTick()
        {
            m_bNewTick = false;
            // Returns false once unregistered, without calling the function, and when the
            // function unregistered this tick and RegisterTick handed it out again, already placed.
            if (m_bInvalid)
            {
                return false;
            }

            m_tickFunc();
            return m_bNewTick == false;
        }

        public int interval
        {
            get { return m_uInterval; }
        }

        public int ring
        {
            get { return m_uRing; }
            set { m_uRing = value; }
        }

        public int slotPos
        {
            get { return m_uSlotPos; }
            set { m_uSlotPos = value; }
        }

        public int loan
        {
            get { return m_uLoan; }
            set { m_uLoan = value; }
        }

        public bool invalid
        {
            get { return m_bInvalid; }
        }

        public bool isNewTick
        {
            get { return m_bNewTick; }
        }

        //tick销毁时
        public void OnDestroy()
        {
            // The tick returns to the pool and may be handed out by the next RegisterTick, so
            // callers must drop their reference after unregistering.
            m_bInvalid = true;
            m_tickFunc = null;
            ms_lstTickCache.Enqueue(this);
        }
    }

    /**************************************************************************
     * 一个tick队列
     * 1环的一个时间块,因为tick间隔不同有可能会有大于1环的tick加上来
     **************************************************************************/
    class CSTickList : IEnumerable
    {
        /// <summary>
        /// As with the tick pool, only the thread that first uses the type gets a queue here.
        /// </summary>
        [ThreadStatic]
        private static Queue<CSTickList> ms_lstTickListCache = new Queue<CSTickList>();
        private int m_uRing;//环位置
        private CSLinkedList<CSTick> m_lstTickImp = new CSLinkedList<CSTick>();//Tick信息列表， list>1表示tick间隔大于后列表位置所在时间

        private CSTickList(int uRing)
        {
            Reset(uRing);
        }

        private void Reset(int uRing)
        {
            m_uRing = uRing;
        }

        public static CSTickList CreateTickList(int uRing)
        {
            if (ms_lstTickListCache.Count != 0)
            {
                CSTickList tickList = ms_lstTickListCache.Dequeue();
                tickList.Reset(uRing);
                return tickList;
            }
            return new CSTickList(uRing);
        }

        //添加tick
        public void AddTick(CSTick tickImp)
        {

            m_lstTickImp.Add(tickImp);
        }

        //删除tick
        public void DelTick(CSTick tickImp)
        {
            m_lstTickImp.Remove(tickImp);
            tickImp.OnDestroy();
        }

        //遍历
        public System.Collections.IEnumerator GetEnumerator()
        {
            return m_lstTickImp.GetEnumerator();
        }

        //这个队列有多少个tick
        public int tickCount
        {
            get { return m_lstTickImp.Count; }
        }

        //这个队列环值
        public int ring
        {
            get { return m_uRing; }
        }

        //Tick队列回收
        public void OnDestroy()
        {
            m_lstTickImp.Clear();
            ms_lstTickListCache.Enqueue(this);
        }
    }

    /****************************************
     * 管理loop tick信息
     * 用一个大数组的环来管理
     ****************************************/
    public class CSTickMgr
    {
        private CSTickSlot[] m_arrTickSlot;//时间片
        private int m_uCurRing;//当前环pos
        private int m_uCurPos;//当前环位置
        private int m_uInterval;//时间间隔毫秒，一个槽的时间
        private bool m_bTicking;//正在遍历当前槽

        public CSTickMgr()
        {
            Reset();
        }

        public void Reset()
        {
            // Ticks registered before are discarded. One slot spans Time.fixedDeltaTime in ms as
            // read now (0.02 s gives 20 ms), and each OnTick call advances one slot.
            m_arrTickSlot = new CSTickSlot[SLOT_SIZE];
            for (int i = 0; i < m_arrTickSlot.Length; ++i)
            {
                m_arrTickSlot[i] = new CSTickSlot();
            }
            //计算时间间隔
            m_uInterval = Mathf.RoundToInt(Time.fixedDeltaTime * 1000);
            m_uCurRing = 0;
            m_uCurPos = 0;
        }

        /// <summary>
        /// 注册一个回调
        /// </summary>
        /// <param name="uTickInterval">间隔时间 毫秒</param>
        public CSTick RegisterTick(TickDelegate func, int uTickInterval)
        {
            // Intervals are rounded up to whole slots, with the remainder kept in loan. For
            // example, 50 ms on 20 ms slots waits 3 slots with loan 10, then 2 slots with loan 0,
            // giving two firings per 100 ms. An interval shorter than a slot goes into the next slot
            // to run and repeats inside OnTick. It must be above zero, or that repeat loop never
            // ends.
            CSTick tickImp = CSTick.CreateTickTmp(func, uTickInterval);
            // Registered from a callback inside OnTick, the current slot is being walked, so the
            // tick counts from the slot after it.
            int uCurPos = m_bTicking ? m_uCurPos + 1 : m_uCurPos;
            int uSlotify = uTickInterval / m_uInterval;//间隔时间相对于逻辑循环时间的倍数
            if (uSlotify != 0)
            {
                int uDelValue = uTickInterval - m_uInterval * uSlotify;
                if (uDelValue > 0)
                {
                    uSlotify++;
                    tickImp.loan = m_uInterval - uDelValue;
                }
                else
                {
                    tickImp.loan = 0;
                }

                // uCurPos is the next slot to run, so a wait of uSlotify slots ends in slot
                // uCurPos + uSlotify - 1. Example: with slot 10 next, a 200-slot wait lands in
                // slot 17 of ring current+3. That slot skips the list until its ring comes round.
                tickImp.slotPos = (uSlotify - 1 + uCurPos) % SLOT_SIZE;
                tickImp.ring = ((uSlotify - 1 + uCurPos) / SLOT_SIZE) + m_uCurRing;
            }
            else
            {
                tickImp.loan = 0;
                tickImp.slotPos = uCurPos % SLOT_SIZE;
                tickImp.ring = (uCurPos / SLOT_SIZE) + m_uCurRing;
            }

            m_arrTickSlot[tickImp.slotPos].AddTick(tickImp);
            return tickImp;
        }

        //注销回调
        public void UnRegisterTick(CSTick tick)
        {
            if (tick != null)
            {
                // slotPos and ring locate the list holding the tick; if the list ends up empty it
                // is recycled.
                m_arrTickSlot[tick.slotPos].DelTick(tick);
            }
        }

        //回调处理
        public void OnTick()
        {
            // Only the list for the current lap runs; ticks for later laps stay in the slot.
            CSTickList tickList = m_arrTickSlot[m_uCurPos].GetTickList(m_uCurRing);
            if (tickList != null)
            {
                int uSlotPos;
                m_bTicking = true;
                foreach (CSTick tickImp in tickList)
                {
                    int interval = tickImp.interval;
                    //循环处理到一个循环逻辑时间外或取消为止
                    if (interval < m_uInterval)
                    {
                        int loan = tickImp.loan;
                        // Example: 8 ms on 20 ms slots with loan 0 fires at 0, 8 and 16 and
                        // carries 4. The next slot fires at 4 and 12 and carries 0.
                        while (loan < m_uInterval)
                        {
                            if (tickImp.OnTick() == false)
                            {
                                break;
                            }
                            loan += interval;
                        }

                        // The tick was unregistered during this pass, so it is not rescheduled.
                        if (loan < m_uInterval)
                        {
                            continue;
                        }

                        tickImp.loan = loan - m_uInterval;
                        uSlotPos = tickImp.slotPos + 1;
                    }
                    else
                    {
                        if (tickImp.OnTick() == false)
                        {
                            continue;
                        }

                        // The next wait counts from this slot, less the lateness left in loan.
                        int delValue = tickImp.interval - tickImp.loan;
                        int uSlotify = delValue / m_uInterval;
                        int uSlotMod = delValue - m_uInterval * uSlotify;
                        if (uSlotMod > 0)
                        {
                            uSlotify++;
                            tickImp.loan = m_uInterval - uSlotMod;
                        }
                        else
                        {
                            tickImp.loan = 0;
                        }
                        // Always at least one slot ahead, so the tick never lands back in the list
                        // being walked.
                        uSlotPos = m_uCurPos + uSlotify;
                    }

                    tickImp.slotPos = uSlotPos % SLOT_SIZE;
                    tickImp.ring = (uSlotPos / SLOT_SIZE) + m_uCurRing;

                    // Skips ticks unregistered during their callback, and ones the pool handed
                    // back out to RegisterTick, which already placed them.
                    if (tickImp.invalid == false && tickImp.isNewTick == false)
                    {
                        m_arrTickSlot[tickImp.slotPos].AddTick(tickImp);//添加回
                    }
                }
                m_bTicking = false;
                // Ticks kept are already in other lists, so this one can be recycled, unless a
                // callback emptied it and RegisterTick took it back for a later ring.
                if (tickList.ring == m_uCurRing)
                {
                    m_arrTickSlot[m_uCurPos].ClearTickList(tickList);//清除这个环
                }
            }

            //环1环
            if (m_uCurPos + 1 == SLOT_SIZE)
            {
                m_uCurPos = 0;
                m_uCurRing++;
            }
            else
            {
                m_uCurPos++;
            }
        }

        private const int SLOT_SIZE = 64;//环倒数计数

    }

    //槽管理 槽对应循环的一个单位逻辑时间，槽内链表用于处理超时循环定时
    class CSTickSlot
    {
        private List<CSTickList> m_lstTickList = new List<CSTickList>();

        public CSTickSlot()
        {
        }
        //添加一个定时回调
        public void AddTick(CSTick tickImp)
        {
            int uRing = tickImp.ring;
            CSTickList tickList = GetTickList(uRing);
            if (tickList == null)
            {
                tickList = CSTickList.CreateTickList(uRing);
                m_lstTickList.Add(tickList);
            }
            tickList.AddTick(tickImp);
        }

        //删除一个定时
        public void DelTick(CSTick tickImp)
        {
            CSTickList tickList = GetTickList(tickImp.ring);
            if (tickList == null)
            {
                return;
            }
            tickList.DelTick(tickImp);
            if (tickList.tickCount == 0)
            {
                ClearTickList(tickList);
            }
        }

        //根据环标识返回环列表
        public CSTickList GetTickList(int uRing)
        {
            for (int i = 0; i < m_lstTickList.Count; ++i)
            {
                if (m_lstTickList[i].ring == uRing)
                {
                    return m_lstTickList[i];
                }
            }

            return null;
        }

        //清除一个环时间的定时回调，这个环可能有些回调是大于1环的tick，进行清除
        public void ClearTickList(CSTickList tickList)
        {
            // Remove fails when DelTick already recycled this list because a callback unregistered
            // its last tick. This keeps the list from entering the pool twice.
            if (m_lstTickList.Remove(tickList))
            {
                tickList.OnDestroy();
            }
        }
    }
}
