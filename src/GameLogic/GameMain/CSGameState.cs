namespace GameLogic.GameMain
{
    class CSGameState
    {
        /// <summary>
        /// Defaults used until something sets them: chapter 3, stage 2.
        /// </summary>
        public int GameChapter = 3;
        public int GameStage = 2;

        /// <summary>
        /// This lazy Instance is a separate object from the CSGameState that CSGameApp creates, so
        /// values set on one do not appear in the other.
        /// </summary>
        private static CSGameState instance;

        public CSGameState()
        {

        }

        public static CSGameState Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CSGameState();
                }
                return instance;
            }
        }
    }

}
