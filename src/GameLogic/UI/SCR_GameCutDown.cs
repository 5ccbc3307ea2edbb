/*
 * Runs a four-step countdown display. StartCutDown shows image 3, then a one-second
 * self-rescheduling Invoke counts down to 0 and finally calls the stored callback.
 */
using UnityEngine;
namespace GameLogic.UI
{
    class SCR_GameCutDown : MonoBehaviour
    {
        public GameObject[] _arrImgCutDown;

        private int m_uCutNum = 3;


        private CBGameCutDown m_callback;
        public void StartCutDown(CBGameCutDown callback)
        {
            m_callback = callback;
            m_uCutNum = 3;
            this.Invoke("InvokeCutDown", 1);
            ChangeShowCut();
        }

        void InvokeCutDown()
        {
            // The count goes 3, 2, 1, 0, -1. The callback fires only at -1, about four seconds
            // after start, and ChangeShowCut then hides every image because no index matches.
            m_uCutNum--;
            if (m_uCutNum >= 0)
            {
                this.Invoke("InvokeCutDown", 1f);
            }
            else if(m_callback!=null)
            {
                m_callback();
            }
            ChangeShowCut();
        }

        void ChangeShowCut()
        {
            for (int i = 0; i < 4; i++)
            {
                _arrImgCutDown[i].SetActive(m_uCutNum == i);
            }
        }


    }
}
