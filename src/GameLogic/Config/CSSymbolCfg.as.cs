/*
 * Loads five symbol tables once, on first use of the class, into one lookup keyed by stage ID and
 * then by symbol index. GetData returns the whole per-stage dictionary, or null for an unknown
 * stage.
 */
using System.Collections.Generic;
using LitJson;

namespace GameLogic.Config
{
    class CSSymbolCfg
    {
        public static Dictionary<int, Dictionary<int, CSSymbolCfg>> ms_dictSymbol;
        static CSSymbolCfg()
        {
            ms_dictSymbol = new Dictionary<int, Dictionary<int, CSSymbolCfg>>();
            Load("Scene/Symbol/Symbol_0Cfg");
            Load("Scene/Symbol/Symbol_1Cfg");
            Load("Scene/Symbol/Symbol_2Cfg");
            Load("Scene/Symbol/Symbol_3Cfg");
            Load("Scene/Symbol/Symbol_4Cfg");
        }
        public int StageId { get; private set; }

        public int SymbolIndex { get; private set; }

        public float Time { get; private set; }

        public int Type { get; private set; }

        public string EffectId { get; private set; }

        public float LeaveTime { get; private set; }

        public int TurnFlag { get; private set; }

        static void Load(string sPath)
        {
            List<Dictionary<string, string>> lstData = GameEngine.Loader.CSCfgLoad.LoadTxtData(sPath);
            // Row 0 is skipped. Parse errors or missing columns throw inside the static
            // constructor and leave the type unusable.
            for (int i = 1; i < lstData.Count; i++)
            {
                int uStageId = int.Parse(lstData[i]["关卡ID"]);
                int uIndex = int.Parse(lstData[i]["索引"]);
                // The tables write decimals with a point, whatever the device's culture.
                float fTime = float.Parse(lstData[i]["时间"], System.Globalization.CultureInfo.InvariantCulture);
                int uType = int.Parse(lstData[i]["类别"]);
                string strEffId = lstData[i]["特效ID"];
                float fLeaveTime = float.Parse(lstData[i]["播放时间"], System.Globalization.CultureInfo.InvariantCulture);
                int uFlag = int.Parse(lstData[i]["转弯"]);
                CSSymbolCfg pSymbol = new CSSymbolCfg();
                pSymbol.StageId = uStageId;
                pSymbol.SymbolIndex = uIndex;
                pSymbol.Time = fTime;
                pSymbol.Type = uType;
                pSymbol.EffectId = strEffId;
                pSymbol.LeaveTime = fLeaveTime;
                pSymbol.TurnFlag = uFlag;
                if (!ms_dictSymbol.ContainsKey(uStageId))
                {
                    ms_dictSymbol[uStageId] = new Dictionary<int, CSSymbolCfg>();
                }
                // Tables are merged in load order, so a later file or row with the same stage and
                // index overwrites the earlier entry.
                ms_dictSymbol[uStageId][uIndex] = pSymbol;
            }
        }
        public static Dictionary<int, CSSymbolCfg> GetData(int uStageID)
        {
            if (ms_dictSymbol.ContainsKey(uStageID))
            {
                // Returns the stored dictionary itself, so any change a caller makes affects every
                // later lookup.
                return ms_dictSymbol[uStageID];
            }
            return null;
        }
    }

}
