/*
 * The static constructor loads the chapter table once, on first use of the class. It keys the rows
 * first by chapter ID and then by stage index. GetData looks a row up by that pair and returns
 * null when either key is missing; its second argument is matched against StageIndex, not StageId.
 */
using System.Collections.Generic;

namespace GameLogic.Config
{
    class CSChapterCfg
    {
        public static Dictionary<int, Dictionary<int, CSChapterCfg>> ms_dictChapter;
        static CSChapterCfg()
        {
            ms_dictChapter = new Dictionary<int, Dictionary<int, CSChapterCfg>>();
            Load("Scene/ChapterCfg");
        }
        public int ChapterId { get; private set; }
        public int StageIndex { get; private set; }
        public int StageId { get; private set; }

        public int SceneId { get; private set; }
        
        public int StateId { get; private set; }

        public string UnLockStage { get; private set; }

        public string UnLockLevel { get; private set; }

        public string Music { get; private set; }

        public int Score { get; private set; }
        static void Load(string sPath)
        {
            List<Dictionary<string, string>> lstData = GameEngine.Loader.CSCfgLoad.LoadTxtData(sPath);
            // Row 0 is skipped. A missing column or an unparsable number throws inside the static
            // constructor, which leaves the whole type unusable (TypeInitializationException).
            for (int i = 1; i < lstData.Count; i++)
            {
                int nChId = int.Parse(lstData[i]["章节ID"]);
                int uStageIndex = int.Parse(lstData[i]["关卡序号"]);
                int uStageId = int.Parse(lstData[i]["关卡ID"]);
                int uScene = int.Parse(lstData[i]["场景ID"]);
                string strUnLkStage = lstData[i]["解锁关卡"];
                string strUnLkLevel = lstData[i]["解锁等级"];
                string strMusic = lstData[i]["歌曲"];
                int uScore = int.Parse(lstData[i]["总分"]);
                int uState = int.Parse(lstData[i]["场景State"]);
                CSChapterCfg pChapter = new CSChapterCfg();
                pChapter.ChapterId = nChId;
                pChapter.StageIndex = uStageIndex;
                pChapter.StageId = uStageId;
                pChapter.SceneId = uScene;
                pChapter.UnLockStage = strUnLkStage;
                pChapter.UnLockLevel = strUnLkLevel;
                pChapter.Music = strMusic;
                pChapter.Score = uScore;
                pChapter.StateId = uState;
                if (!ms_dictChapter.ContainsKey(nChId))
                {
                    ms_dictChapter[nChId] = new Dictionary<int, CSChapterCfg>();
                }
                // A later row with the same chapter and stage index replaces the earlier one.
                ms_dictChapter[nChId][pChapter.StageIndex] = pChapter;
            }
        }
        public static CSChapterCfg GetData(int uChId, int uStageId)
        {
            if (ms_dictChapter.ContainsKey(uChId) && ms_dictChapter[uChId].ContainsKey(uStageId))
            {
                return ms_dictChapter[uChId][uStageId];
            }
            return null;
        }
    }

}
