namespace GameLogic.UI.UIInput
{
    /// <summary>
    /// Receives the button clicked through SCR_InputMgr.
    /// </summary>
    interface IInputObserver
    {
        void OnSelectFinish(SCR_BtnType btnType);
    }
}
