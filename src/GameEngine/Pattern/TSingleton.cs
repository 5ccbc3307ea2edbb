namespace GameEngine.Pattern
{
    public class TSingleton<T> where T : new()
    {
        protected TSingleton()
        { }
        private static T ms_Inst;
        /// <summary>
        /// Built on first read by T's parameterless constructor, with no locking around creation.
        /// </summary>
        public static T f_Inst
        {
            get
            {
                if (TSingleton<T>.ms_Inst == null)
                {
                    TSingleton<T>.ms_Inst = new T();
                }
                return TSingleton<T>.ms_Inst;
            }
        }
    }
}
