/*
 * Controls five chapter windows and the camera moving between them. Awake reads the saved top
 * chapter and shows that window. ChangeShowChp switches windows at once, while StartMove waits one
 * second, switches, then moves the camera's parent along a two-point iTween path. ChangeShowWnd
 * remembers which window last appeared and when, and plays appear and disappear animations named
 * by direction.
 */
using UnityEngine;
using System;
using System.Collections;

public class SCR_CameraMove : MonoBehaviour
{

    public GameObject[] _arrWnd;
    public GameObject[] _arrWndIndex;

    public static SCR_CameraMove Instance { get; private set; }

    private int m_uAppearAnimation = -1;
    private float m_fLastAppearTime = -99f;

    public Transform[] _arrTrans;
    private Animator[] m_arrAnimation;
    private int m_uDisAppearAnimation;
    private float m_fAppearTime;

    private void Awake()
    {
        String strMaxChapter = GameEngine.SaveData.CSSaveData.readData("最高章节");
        String strMaxStage = GameEngine.SaveData.CSSaveData.readData("最高关卡");
        // Saved progress can point past the last chapter, since GameOver stores chapter 5 after
        // 4_4. It is clamped to chapter 4 stage 4.
        if (strMaxChapter == "5")
        {
            strMaxChapter = "4";
            strMaxStage = "4";
        }
        if (strMaxChapter == "4" && strMaxStage == "5")
        {
            strMaxStage = "4";
        }


        int uMaxChapter = 0;
        if (strMaxChapter != String.Empty)
        {
            uMaxChapter = int.Parse(strMaxChapter);
        }
        int uMaxStage = 1;
        if (strMaxStage != String.Empty)
        {
            uMaxStage = int.Parse(strMaxStage);
        }

        m_arrAnimation = new Animator[5];

        for (int i = 0; i < 5; i++)
        {
            _arrWnd[i].SetActive(uMaxChapter == i);
            m_arrAnimation[i] = _arrWnd[i].GetComponent<Animator>();
        }
        // bStart skips the disappear animation, because no neighbouring window was shown before.
        ChangeShowWnd(uMaxChapter, true, true);

        Instance = this;
    }

    private void ChangeShowWnd(int cur, bool bNext, bool bStart = false)
    {
        for (int i = 0; i < 5; i++)
        {
            _arrWndIndex[i].SetActive(cur == i);
        }
        // If the previous window's appear animation is still playing, that window is hidden at
        // once. On the first call the start values -99 and 0 make this false, so index -1 is never
        // used.
        if (Time.time - m_fLastAppearTime < m_fAppearTime)
        {
            _arrWnd[m_uAppearAnimation].SetActive(false);
        }
        _arrWnd[cur].SetActive(true);
        m_uAppearAnimation = cur;

        // The window being left is the neighbour on the opposite side: moving next leaves cur-1,
        // moving back leaves cur+1. Neighbours outside 0 to 4 are skipped.
        int uDis = bNext ? cur - 1 : cur + 1;

        if (uDis <= 4 && uDis >= 0 && !bStart)
        {
            String strDisAnimation = bNext ? "N_DisAppear_tor" : "L_DisAppear_tor";

            m_uDisAppearAnimation = uDis;
            m_arrAnimation[m_uDisAppearAnimation].Play(strDisAnimation);
        }

        if (bNext)
        {
            m_arrAnimation[cur].Play("N_Appear_tor");
        }
        else
        {
            m_arrAnimation[cur].Play("L_Appear_tor");
        }

        m_fLastAppearTime = Time.time;
        m_fAppearTime = m_arrAnimation[cur].GetCurrentAnimatorStateInfo(0).length;

    }

    public void ChangeShowChp(int uChp, bool bNext)
    {
        int uLast = uChp - 1;
        int uNext = uChp + 1;
        int uTarget = bNext ? uNext : uLast;
        if (uTarget == m_uAppearAnimation)
        {
            return;
        }

        if (uTarget > 4 || uTarget < 0)
        {
            return;
        }

        // When the shown window is not uChp, ChangeShowWnd would animate uChp out instead, so the
        // shown window is hidden directly.
        if (uChp != m_uAppearAnimation)
        {
            _arrWnd[m_uAppearAnimation].SetActive(false);
        }

        ChangeShowWnd(uTarget, bNext);
    }

    private int m_uChp;
    private bool m_bNext;
    public void StartMove(int uChp, bool bNext)
    {
        m_uChp = uChp;
        m_bNext = bNext;
        if (IsInvoking("StartMoveInvoke"))
        {
            CancelInvoke("StartMoveInvoke");
        }
        // Restarting the one-second delay means only the last call within that second takes
        // effect.
        Invoke("StartMoveInvoke", 1);
    }

    void StartMoveInvoke()
    {
        int uLast = m_uChp - 1;
        int uNext = m_uChp + 1;

        int uTarget = m_bNext ? uNext : uLast;

        if (uTarget > 4 || uTarget < 0)
        {
            return;
        }

        ChangeShowWnd(uTarget, m_bNext);

        Transform[] arrpath = new Transform[2];
        arrpath[0] = _arrTrans[m_uChp];
        arrpath[1] = _arrTrans[uTarget];
        Hashtable hash = new Hashtable();
        hash.Add("path", arrpath);
        hash.Add("easeType", iTween.EaseType.linear);
        hash.Add("speed", 200f);
        hash.Add("movetopath", true);
        hash.Add("orienttopath", false);


        // The main camera must have a parent. That parent travels linearly from uChp's point to
        // the target's point at speed 200 without turning.
        iTween.MoveTo(Camera.main.transform.parent.gameObject, hash);

    }
}
