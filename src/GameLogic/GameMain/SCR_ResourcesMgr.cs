using UnityEngine;
using GameLogic.Config;

namespace GameLogic.GameMain
{
    /// <summary>
    /// Creates objects from Resources by their name in ResourcePathConstant.
    /// </summary>
    class SCR_ResourcesMgr : MonoBehaviour
    {
        public static SCR_ResourcesMgr Instance { get; private set; }

        void Awake()
        {
            Instance = this;
        }

        public GameObject CreateGameObject(string sName, Vector3 vecPos, Quaternion rot)
        {
            Object pfb = Resources.Load(ResourcePathConstant.Instance.DictResPath[sName]);
            return Instantiate(pfb, vecPos, rot) as GameObject;
        }

        /// <summary>
        /// The current stage's song.
        /// </summary>
        public GameObject GetBgAudio()
        {
            CSChapterCfg chapterCfg = CSChapterCfg.GetData(CSGameApp.Instance.GameState.GameChapter, CSGameApp.Instance.GameState.GameStage);
            return CreateGameObject(chapterCfg.Music, Vector3.zero, Quaternion.identity);
        }

        /// <summary>
        /// First descendant of go with that name, inactive ones included; null when none.
        /// </summary>
        public GameObject GetChild(GameObject go, string sName)
        {
            foreach (Transform item in go.GetComponentsInChildren<Transform>(true))
            {
                if (item != go.transform && item.name == sName)
                {
                    return item.gameObject;
                }
            }
            return null;
        }
    }
}
