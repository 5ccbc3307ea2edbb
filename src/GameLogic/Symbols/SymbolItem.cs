using UnityEngine;

namespace GameLogic.Symbols
{
    enum ESymbolType
    {
    }

    /// <summary>
    /// One symbol of a stage: its kind, place on the track and timing.
    /// </summary>
    class SymbolItem
    {
        public int uId;
        public int uSymbolId;
        public Vector3 vecPos;
        public float fBornTime;
        public float fLeaveTime;
        public string sEffectId;
        public Vector3 vecDir;
    }
}
