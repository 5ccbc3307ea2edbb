using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

/// <summary>
/// Chapter selector page that steps through chapter panels, each with its own InterfaceAnimManager.
/// </summary>
[Serializable]
[AddComponentMenu("Excelsior/CSFHI/SCR_SelectWndAnimManager")]
public class SCR_SelectWndAnimManager : InterfaceAnimManager
{
    public GameObject[] _arrChapter;

    public Text _textName;

    public GameObject _goLastBtn;
    public GameObject _goNextBtn; 

    private InterfaceAnimManager[] m_arrAniMgr;

    private int m_uChapterCount;

    private int m_uCurIndex = 1;
    /// <summary>
    /// Only four titles exist, so more than four chapters would go past the end of this array.
    /// </summary>
    private string[] m_arrName = new string[]
    {
        "第一章",
        "第二章",
        "第三章",
        "第四章"
    };

    void Start()
    {
        // Search for AnimationClips existing in the target's animation component.
        if (Application.isPlaying)
        {
            // Aesthetic priority: first thing we do is search the animator in search of "_in" and "_out" clips
            // and modify their properties if they exist, so all following calculations are executed taking them into account.

            UpdateAnimClips();

            // Search for starting animation in the animator.
            startDisappear(true);

            if (autoStart)
                startAppear(false);
        }


        m_uChapterCount = _arrChapter.Length;
        m_arrAniMgr = new InterfaceAnimManager[m_uChapterCount];
        for (int i = 0; i < m_uChapterCount; i++)
        {
            m_arrAniMgr[i] = _arrChapter[i].GetComponent<InterfaceAnimManager>();
        }

        // Always opens on the first chapter panel.
        m_uCurIndex = 0;
        m_arrAniMgr[m_uCurIndex].startAppear(false);
    }

    protected override void endAppear()
    {
        base.endAppear();
    }

    /// <summary>
    /// Assumes the current index is above 0; the button is hidden at index 0, so it can't step
    /// below.
    /// </summary>
    public void LastPage()
    {
        m_arrAniMgr[m_uCurIndex].startDisappear(true);
        m_uCurIndex--;
        m_arrAniMgr[m_uCurIndex].startAppear(false);

        if (m_uCurIndex == 0)
        {
            _goLastBtn.SetActive(false);
        }
        _goNextBtn.SetActive(true);

        _textName.text = m_arrName[m_uCurIndex];
    }

    /// <summary>
    /// The Next button is hidden on the last chapter, which keeps the index within range.
    /// </summary>
    public void NextPage()
    {
        m_arrAniMgr[m_uCurIndex].startDisappear(true);
        m_uCurIndex++;
        m_arrAniMgr[m_uCurIndex].startAppear(false);

        if (m_uCurIndex == m_uChapterCount - 1)
        {
            _goNextBtn.SetActive(false);
        }
        _goLastBtn.SetActive(true);
        _textName.text = m_arrName[m_uCurIndex];
    }
}
