/*
 * Stores a UI button's type and its selection effect object.
 */
using UnityEngine;
using GameLogic.UI;

namespace GameLogic.UI
{
    class SCR_BtnType : MonoBehaviour
    {
        public EBtnType _btnType;

        public GameObject _goSelectEffect;
    }
}
