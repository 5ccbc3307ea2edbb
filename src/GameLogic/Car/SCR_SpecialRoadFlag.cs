/*
 * Trigger marker on a special road: _bStart true marks the entry, false the exit.
 */
using UnityEngine;
namespace GameLogic.Car
{
    class SCR_SpecialRoadFlag : MonoBehaviour
    {
        public bool _bStart;
    }

}
