/*
 * Fills a leaderboard window of ten rank rows plus one row for the player. Awake caches the Text
 * children of each row, sets Instance, and hides the window and every row. SetRankInfo and
 * SetPlayerInfo fill and reveal rows, while ShowWnd activates the window itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace GameLogic.UI
{
    class SCR_ScoreWndMgr : MonoBehaviour
    {

        public static SCR_ScoreWndMgr Instance { get; private set; }

        public GameObject[] _arrRankParent;

        public GameObject _goError;

        private Text[] m_arrName;
        private Text[] m_arrScore;

        private Text m_playerRank;
        private Text m_playerName;
        private Text m_playerScore;
        void Awake()
        {
            m_arrName = new Text[10];
            m_arrScore = new Text[10];
            // _arrRankParent needs at least eleven rows: 0 to 9 with name and score children, and
            // 10 with index, name and score children.
            for (int i = 0; i < 10; i++)
            {
                m_arrName[i] = _arrRankParent[i].transform.Find("name").GetComponent<Text>();
                m_arrScore[i] = _arrRankParent[i].transform.Find("score").GetComponent<Text>();
            }

            m_playerRank = _arrRankParent[10].transform.Find("index").GetComponent<Text>();
            m_playerName = _arrRankParent[10].transform.Find("name").GetComponent<Text>();
            m_playerScore = _arrRankParent[10].transform.Find("score").GetComponent<Text>();

            // Instance is assigned before HideRank deactivates this object, so other code can
            // still reach it while the window is hidden.
            Instance = this;
            
            HideRank();
        }

        public void ShowWnd()
        {
            gameObject.SetActive(true);
        }

        public void HideRank()
        {
            _goError.SetActive(false);
            gameObject.SetActive(false);
            for (int i = 0; i < _arrRankParent.Length; i++)
            {
                _arrRankParent[i].SetActive(false);
            }
        }

        public void SetRankInfo(Dictionary<int, CSPlayerRankInfo> dictPlayerinfo)
        {
            // Dictionary keys are row positions 0 to 9. A missing key shows "--" in both columns,
            // and keys outside that range are ignored.
            for (int i = 0; i < 10; i++)
            {
                if (dictPlayerinfo.ContainsKey(i))
                {
                    m_arrName[i].text = dictPlayerinfo[i].PlayerName;
                    m_arrScore[i].text = dictPlayerinfo[i].PlayerScore;
                }
                else
                {
                    m_arrName[i].text = "--";
                    m_arrScore[i].text = "--";
                }
            }

            // All ten rows are shown even when fewer entries arrived.
            for (int i = 0; i < 10; i++)
            {
                _arrRankParent[i].SetActive(true);
            }

        }

        public void SetPlayerInfo(CSPlayerRankInfo playerInfo)
        {
            _arrRankParent[10].SetActive(true);

            m_playerRank.text = playerInfo.Rank;
            m_playerName.text = playerInfo.PlayerName;
            m_playerScore.text = playerInfo.PlayerScore;
        }
    }
}
