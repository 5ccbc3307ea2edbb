// Stand-in for Unity's engine: camera, audio, animation, animator, particles, renderers and gizmos.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Screen
    {
        /// <summary>
        /// Width and height are fixed at 1920 by 1080 in this stub; Unity gives the current screen
        /// or window size.
        /// </summary>
        internal static int width => 1920;
        internal static int height => 1080;
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;

        // First enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in EngineHost.Live<Camera>())
                {
                    if (c.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public static Camera[] allCameras => EngineHost.Live<Camera>().ToArray();

        // Perspective of 60 degrees vertical field of view on the Screen size.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            // The half-angle is fixed at 30 degrees here and the ray starts at the camera's
            // position; Unity uses the camera's own fieldOfView and pixel rect and starts the ray
            // on the near clip plane.
            float tanHalf = (float)Math.Tan(30.0 * Math.PI / 180.0);
            float aspect = (float)Screen.width / Screen.height;
            float nx = pos.x / Screen.width * 2f - 1f;
            float ny = pos.y / Screen.height * 2f - 1f;
            Vector3 dir = new Vector3(nx * tanHalf * aspect, ny * tanHalf, 1f);
            return new Ray(transform.position, transform.rotation * dir);
        }
    }

    // ---- Audio ----

    public class AudioClip : Object
    {
        private readonly float m_length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            m_length = length;
        }

        public float length => m_length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake;
        [NonSerialized] private bool m_playing;
        [NonSerialized] private bool m_paused;
        [NonSerialized] private float m_time;

        // Playing from Play until the clip's length has played; paused time does not count.
        public bool isPlaying => m_playing && !m_paused;

        public void Play()
        {
            m_time = 0f;
            m_paused = false;
            m_playing = clip != null;
        }

        public void Pause() => m_paused = true;
        public void UnPause() => m_paused = false;

        /// <summary>
        /// Internal in this stub, whereas Unity's AudioSource.Stop is public.
        /// </summary>
        internal void Stop()
        {
            m_playing = false;
            m_paused = false;
            m_time = 0f;
        }

        internal override void EngineEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        internal override void EngineTick(float dt)
        {
            if (!m_playing || m_paused)
            {
                return;
            }
            m_time += dt;
            if (clip == null || m_time >= clip.length)
            {
                Stop();
            }
        }
    }

    // ---- Animation (legacy) ----

    public class AnimationClip : Object
    {
        private readonly float m_length;

        public AnimationClip(string name, float length)
        {
            this.name = name;
            m_length = length;
        }

        public float length => m_length;
    }

    public class Animation : Behaviour
    {
        private List<string> m_names = new List<string>();
        private List<AnimationClip> m_clips = new List<AnimationClip>();
        [NonSerialized] private string m_playing;
        [NonSerialized] private float m_time;

        public void AddClip(AnimationClip clip, string newName)
        {
            int i = m_names.IndexOf(newName);
            if (i >= 0)
            {
                m_clips[i] = clip;
                return;
            }
            m_names.Add(newName);
            m_clips.Add(clip);
        }

        public AnimationClip GetClip(string clipName)
        {
            int i = m_names.IndexOf(clipName);
            return i >= 0 ? m_clips[i] : null;
        }

        public bool Play(string animation)
        {
            if (GetClip(animation) == null)
            {
                return false;
            }
            m_playing = animation;
            m_time = 0f;
            return true;
        }


        internal override void EngineTick(float dt)
        {
            if (m_playing == null)
            {
                return;
            }
            m_time += dt;
            AnimationClip clip = GetClip(m_playing);
            if (clip == null || m_time >= clip.length)
            {
                m_playing = null;
            }
        }
    }

    // ---- Animator ----

    public struct AnimatorStateInfo
    {
        internal string m_name;
        internal float m_length;
        public bool IsName(string name) => m_name != null && m_name == name;
        public float length => m_length;
    }

    public class ScriptableObject : Object
    {
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class Animator : Behaviour
    {
        // Host setup: the controller's states and its state machine behaviours.
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        private List<string> m_stateNames = new List<string>();
        private List<float> m_stateLengths = new List<float>();
        [NonSerialized] private Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
        [NonSerialized] private int m_state = -1;
        [NonSerialized] private float m_time;

        public void AddState(string name, float length)
        {
            m_stateNames.Add(name);
            m_stateLengths.Add(length);
        }

        public void Play(string stateName)
        {
            int next = m_stateNames.IndexOf(stateName);
            if (next < 0)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName);
                return;
            }
            // This stub switches state and calls OnStateExit and OnStateEnter at once, inside
            // Play; Unity applies Play at the animator's next update and calls state machine
            // behaviours from there.
            ExitState();
            m_state = next;
            m_time = 0f;
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            foreach (StateMachineBehaviour b in behaviours.ToArray())
            {
                try
                {
                    b.OnStateEnter(this, info, 0);
                }
                catch (Exception e)
                {
                    EngineHost.Report(e);
                }
            }
        }

        private void ExitState()
        {
            if (m_state < 0)
            {
                return;
            }
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            m_state = -1;
            foreach (StateMachineBehaviour b in behaviours.ToArray())
            {
                try
                {
                    b.OnStateExit(this, info, 0);
                }
                catch (Exception e)
                {
                    EngineHost.Report(e);
                }
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var info = new AnimatorStateInfo();
            if (m_state >= 0)
            {
                info.m_name = m_stateNames[m_state];
                info.m_length = m_stateLengths[m_state];
            }
            return info;
        }

        public void SetBool(string name, bool value) => m_bools[name] = value;

        public bool GetBool(string name)
        {
            bool v;
            return m_bools.TryGetValue(name, out v) && v;
        }

        // A state ends after its length.
        internal override void EngineTick(float dt)
        {
            if (m_state < 0)
            {
                return;
            }
            m_time += dt;
            // Once its length has passed, the state is left with OnStateExit and the animator
            // drops to no state; in Unity a state stays current until a transition leaves it.
            if (m_time >= m_stateLengths[m_state] - 1e-6f)
            {
                ExitState();
            }
        }
    }

    // ---- Particles ----

    public class ParticleSystem : Component
    {
        // Host setup: how long the system stays alive after it starts.
        public float duration = 1f;
        [NonSerialized] private bool m_alive;
        [NonSerialized] private float m_time;

        /// <summary>
        /// A fixed 10 while alive; Unity reports the real number of live particles.
        /// </summary>
        public int particleCount => m_alive ? 10 : 0;

        public bool IsAlive(bool withChildren = true)
        {
            if (m_alive)
            {
                return true;
            }
            if (withChildren)
            {
                foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
                {
                    if (ps.m_alive)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        internal void Play()
        {
            m_alive = true;
            m_time = 0f;
        }

        internal override void EngineEnable() => Play();

        internal override void EngineTick(float dt)
        {
            if (!m_alive)
            {
                return;
            }
            m_time += dt;
            if (m_time >= duration - 1e-6f)
            {
                m_alive = false;
            }
        }
    }

    // ---- Rendering ----

    public class Material : Object
    {
        public Material(string name) => this.name = name;
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        /// <summary>
        /// Draws nothing here; Unity draws the line in the Scene view when gizmos are drawn.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
