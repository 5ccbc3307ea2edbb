namespace GameLogic.Car
{
    /// <summary>
    /// Special road pieces; slopes keep the default.
    /// </summary>
    enum ERoadType
    {
        eRt_Slope,
        eRt_Quan,
        eRt_TurnL,
        eRt_TurnR,
    }
}
