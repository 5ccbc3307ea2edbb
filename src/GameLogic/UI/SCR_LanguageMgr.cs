/*
 * Picks Chinese or English from the system language, stores the choice in Global.IsChinese for
 * other components and shows only the matching labels. Under each parent in _arrLangParent, Awake
 * collects every descendant named exactly EN_Label_Level or CH_Lable_Level. ChangeShow then
 * activates one list and deactivates the other.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameLogic.UI
{
    class SCR_LanguageMgr : MonoBehaviour
    {

        public static SCR_LanguageMgr Instance;

        public GameObject[] _arrLangParent;

        //所有是英文的Object
        public List<GameObject> m_lstEnglish;

        //所有是中文的Object
        public List<GameObject> m_lstChina;

        public GameObject[] m_arrEnglish;
        public GameObject[] m_arrChina;

        void Awake()
        {
            // A second instance only logs an error. Instance keeps pointing at the first, but the
            // rest of Awake still runs.
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Debug.LogError("重复Language");
            }
            try
            {
                Debug.Log("System Language :" + Application.systemLanguage);
                // Only the three Chinese system language values count as Chinese; every other
                // language falls back to English.
                if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional)
                {
                    Global.IsChinese = true;
                }
                else
                {
                    Global.IsChinese = false;
                }
                m_lstEnglish = new List<GameObject>();
                m_lstChina = new List<GameObject>();
                for (int i = 0; i < _arrLangParent.Length; i++)
                {
                    // Passing true includes inactive children, so labels hidden in the scene are
                    // still found. Names must match exactly, spelling included.
                    foreach (Transform t in _arrLangParent[i].GetComponentsInChildren<Transform>(true))
                    {
                        if (t.name == "EN_Label_Level")
                        {
                            m_lstEnglish.Add(t.gameObject);
                        }
                        else if (t.name == "CH_Lable_Level")
                        {
                            m_lstChina.Add(t.gameObject);
                        }
                    }
                }
                ChangeShow(Global.IsChinese);
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.StackTrace);
                Debug.LogError("LanguageAwake Error");
                // The stack trace is logged and the exception rethrown, so a failure still aborts
                // this Awake.
                throw;
            }
        }

        void Start()
        {

        }

        void ChangeShow(bool bCh)
        {
            for (int i = 0; i < m_lstChina.Count; i++)
            {
                // Labels destroyed after collection compare equal to null in Unity and are
                // skipped.
                if (m_lstChina[i] != null)
                {
                    m_lstChina[i].SetActive(bCh);
                }
            }

            for (int i = 0; i < m_lstEnglish.Count; i++)
            {
                if (m_lstEnglish[i] != null)
                {
                    m_lstEnglish[i].SetActive(!bCh);
                }
            }
        }
    }
}
