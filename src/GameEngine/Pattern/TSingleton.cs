/*
 * Gives each type T one lazily built instance, created with T's parameterless constructor on the
 * first read of f_Inst and held separately for each closed type.
 */
namespace GameEngine.Pattern
{
    public class TSingleton<T> where T : new()
    {
        protected TSingleton()
        { }
        private static T ms_Inst;
        public static T f_Inst
        {
            get
            {
                if (ms_Inst == null)
                {
                    ms_Inst = new T();
                }
                return ms_Inst;
            }
        }
    }
}
