/*
 * Subclass of SCR_BtnType that adds no members, so it behaves exactly like its base.
 */
using UnityEngine;

namespace GameLogic.UI
{
    class SCR_SetBtnType : SCR_BtnType
    {
    }
}
