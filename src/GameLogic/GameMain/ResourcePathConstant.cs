/*
 * Builds, on first use of Instance, one dictionary from resource name to Resources path, read from
 * the ResPathCfg table. Scenes.Register and SCR_ResourcesMgr both look names up in it.
 */
using System.Collections.Generic;

namespace GameLogic.GameMain
{
    /// <summary>
    /// Resource name to Resources path, from the table ResPathCfg.
    /// </summary>
    class ResourcePathConstant
    {
        private static ResourcePathConstant instance;

        public Dictionary<string, string> DictResPath { get; private set; }

        private ResourcePathConstant()
        {
            DictResPath = new Dictionary<string, string>();
            List<Dictionary<string, string>> lstData = GameEngine.Loader.CSCfgLoad.LoadTxtData("ResPathCfg");
            // Row 0 of the loaded data is skipped. If a name appears twice, the later row
            // overwrites the earlier one.
            for (int i = 1; i < lstData.Count; i++)
            {
                DictResPath[lstData[i]["名称"]] = lstData[i]["路径"];
            }
        }

        public static ResourcePathConstant Instance
        {
            get
            {
                // The table is loaded only once, on the first access; after that the same instance
                // is returned.
                if (instance == null)
                {
                    instance = new ResourcePathConstant();
                }
                return instance;
            }
        }
    }
}
