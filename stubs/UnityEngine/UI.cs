// Stand-in for Unity's engine: UI components (Text, Image), EventSystems, Playables and SceneManagement.

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        [SerializeField] private string m_Text = "";

        public string text { get => m_Text; set => m_Text = value; }
    }

    public class Image : MonoBehaviour
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : MonoBehaviour
    {
        protected virtual void Start()
        {
        }
    }
}

namespace UnityEngine.Playables
{
    // Empty: only the namespace is used (by a using directive).
    public enum PlayState
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_name;
        public string name => m_name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { m_name = EngineHost.s_sceneName };

        // The load happens at step 2 of the next frame, and the operation is then done.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { m_scene = sceneName };
            EngineHost.QueueLoad(op);
            return op;
        }
    }
}
