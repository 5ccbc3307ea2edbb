namespace GameLogic.UI
{
    /// <summary>
    /// Button kinds handled by the windows' OnSelectFinish.
    /// </summary>
    enum EBtnType
    {
        eBt_Stage1,
        eBt_Last,
        eBt_Next,
        eBt_Rank,
        eBt_Lang,
        eBt_Ok,
        eBt_Cancle,
    }

    delegate void CBGameCutDown();

    delegate void CBGameGuide(int uIndex);
}
