using UnityEngine;
using System.Collections.Generic;
using GameLogic.GameMain;

namespace GameLogic.Pool
{
    /// <summary>
    /// Hidden objects kept by name for reuse within a game scene.
    /// </summary>
    static class CSObjectPoolMgr
    {
        static Dictionary<string, List<GameObject>> ms_dictPool = new Dictionary<string, List<GameObject>>();

        /// <summary>
        /// A new game scene starts with empty pools; objects of the last scene are gone.
        /// </summary>
        public static void InitBattleScenePools()
        {
            ms_dictPool = new Dictionary<string, List<GameObject>>();
        }

        /// <summary>
        /// bNew skips the pool and always creates the object.
        /// </summary>
        public static GameObject GetGameObject(string sName, bool bNew)
        {
            List<GameObject> lstPool;
            if (!bNew && ms_dictPool.TryGetValue(sName, out lstPool) && lstPool.Count > 0)
            {
                GameObject go = lstPool[lstPool.Count - 1];
                lstPool.RemoveAt(lstPool.Count - 1);
                go.SetActive(true);
                return go;
            }
            return SCR_ResourcesMgr.Instance.CreateGameObject(sName, Vector3.zero, Quaternion.identity);
        }

        public static void PushGameObject(string sName, GameObject go)
        {
            if (!ms_dictPool.ContainsKey(sName))
            {
                ms_dictPool[sName] = new List<GameObject>();
            }
            go.SetActive(false);
            if (!ms_dictPool[sName].Contains(go))
            {
                ms_dictPool[sName].Add(go);
            }
        }
    }
}
