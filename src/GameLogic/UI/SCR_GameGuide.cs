/*
 * Shows one guide image at a time from this object's children and, when a callback is given,
 * reports back after a delay. InitGuide must run first: it resets the game state's chapter and
 * stage to 0 and fills the image array with every child hidden, since index -1 matches none.
 * ShowGuide then activates only the chosen image, and InvokeGuide or HideGuide hides it again.
 */
using GameLogic.GameMain;
using UnityEngine;

namespace GameLogic.UI
{
    class SCR_GameGuide : MonoBehaviour
    {
        private GameObject[] m_arrGuideImg;

        private int m_uGuideIndex;

        public void InitGuide()
        {
            m_uGuideIndex = -1;
            CSGameApp.Instance.GameState.GameChapter = 0;
            CSGameApp.Instance.GameState.GameStage = 0;
            m_arrGuideImg = new GameObject[6];
            for (int i = 0; i < transform.childCount; i++)
            {
                m_arrGuideImg[i] = transform.GetChild(i).gameObject;
                m_arrGuideImg[i].SetActive(m_uGuideIndex == i);
            }
        }

        private CBGameGuide m_callback;

        public void ShowGuide(int uIndex,CBGameGuide callback=null,float fTime = 0f)
        {
            m_uGuideIndex = uIndex;
            for (int i = 0; i < m_arrGuideImg.Length; i++)
            {
                m_arrGuideImg[i].SetActive(m_uGuideIndex == i);
            }
            if (callback != null)
            {
                m_callback = callback;
                this.Invoke("InvokeGuide",fTime);
            }
        }

        /// <summary>
        /// Runs after ShowGuide's delay. It hides the current image, for indices 0 to 4 only, and
        /// passes that index to the stored callback.
        /// </summary>
        void InvokeGuide()
        {
            if (m_callback != null)
            {
                if (m_uGuideIndex >= 0 && m_uGuideIndex <= 4)
                {
                    m_arrGuideImg[m_uGuideIndex].SetActive(false);
                }
                m_callback(m_uGuideIndex);
            }
        }

        public void HideGuide()
        {
            if (m_uGuideIndex >= 0 && m_uGuideIndex <= 4)
            {
                m_arrGuideImg[m_uGuideIndex].SetActive(false);
            }
        }
    }
}
