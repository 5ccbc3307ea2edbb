/*
 * Process-wide singleton created on first access to Instance. Its constructor is private and gives
 * it one CSGameState, which holds the chapter and stage that scenes read and write.
 */
namespace GameLogic.GameMain
{
    class CSGameApp
    {
        private static CSGameApp instance;

        private CSGameApp()
        {
            GameState = new CSGameState();
        }

        public static CSGameApp Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CSGameApp();
                }
                return instance;
            }
        }

        public CSGameState GameState
        {
            get;
            private set;
        }
    }

}
