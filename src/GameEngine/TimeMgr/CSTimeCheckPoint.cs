/*
 * Stopwatch on Unity's scaled game clock: construction and SetCheckPoint record Time.time, and
 * GetElapse returns the seconds since that mark.
 */
using UnityEngine;

namespace GameEngine.TimeMgr
{
    public class CSTimeCheckPoint
    {
        private float m_fLastTime;

        public CSTimeCheckPoint()
        {
            SetCheckPoint();
        }

        public void SetCheckPoint()
        {
            m_fLastTime = Time.time;
        }

        public float GetLastTime()
        {
            return m_fLastTime;
        }

        public float GetElapse()
        {
            return Time.time - m_fLastTime;
        }
    }

}
