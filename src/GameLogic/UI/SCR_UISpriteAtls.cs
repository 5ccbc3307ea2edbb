/*
 * Awake publishes this component as Instance and copies the grade sprites into a dictionary keyed
 * by index text, so that other scripts can look grades up by string.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameLogic.UI
{
    /// <summary>
    /// Grade images keyed "0".."5", from the sprites set in the scene.
    /// </summary>
    class SCR_UISpriteAtls : MonoBehaviour
    {
        public static SCR_UISpriteAtls Instance { get; private set; }

        public Sprite[] _arrLevelImage;

        public Dictionary<string, Sprite> dictLevelImage { get; private set; }

        void Awake()
        {
            Instance = this;
            dictLevelImage = new Dictionary<string, Sprite>();
            // _arrLevelImage must be set before Awake runs, since a null array throws here. With
            // six sprites the keys are "0" to "5".
            for (int i = 0; i < _arrLevelImage.Length; i++)
            {
                dictLevelImage[i.ToString()] = _arrLevelImage[i];
            }
        }
    }
}
