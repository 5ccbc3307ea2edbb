// Stand-in for the headset's controller SDK (HVR): the controller is a device whose input the host and tests set.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hand controller. Presses and touch down/up belong to the frame after the call (the host
/// calls between frames) and last that one frame; touching lasts from TouchDown to TouchUp.
/// </summary>
public class HVRController
{
    public static HVRController m_Controller = new HVRController();
    public static float m_DefaultDistance = 10f;
    public static float m_ObjForwardDir = 0.1f;

    private readonly Dictionary<HVRCORE.ButtonType, int> m_pressFrames = new Dictionary<HVRCORE.ButtonType, int>();
    private int m_touchDownFrame = -1;
    private int m_touchUpFrame = -1;
    private Vector2 m_touchPos;
    private int m_battery = 100;

    public bool IsButtonDown(HVRCORE.ButtonType button)
    {
        int frame;
        return m_pressFrames.TryGetValue(button, out frame) && frame == Time.frameCount;
    }

    public bool IsTouchpadTouchDown()
    {
        return m_touchDownFrame == Time.frameCount;
    }

    public bool IsTouchpadTouchUp()
    {
        return m_touchUpFrame == Time.frameCount;
    }

    public bool IsTouchpadTouching()
    {
        return m_touchDownFrame >= 0 && Time.frameCount >= m_touchDownFrame
            && (m_touchUpFrame < m_touchDownFrame || Time.frameCount < m_touchUpFrame);
    }

    /// <summary>0 and the pad position while touched; otherwise -1 and pos untouched.</summary>
    public int GetTouchpadTouchPos(ref Vector2 pos)
    {
        if (!IsTouchpadTouching())
        {
            return -1;
        }
        pos = m_touchPos;
        return 0;
    }

    public int GetBatteryLevel()
    {
        return m_battery;
    }

    // Host / test side: the device's input.

    public void PressButton(HVRCORE.ButtonType button)
    {
        m_pressFrames[button] = Time.frameCount + 1;
    }

    public void TouchDown(Vector2 pos)
    {
        m_touchPos = pos;
        m_touchDownFrame = Time.frameCount + 1;
    }

    public void TouchMove(Vector2 pos)
    {
        m_touchPos = pos;
    }

    public void TouchUp()
    {
        m_touchUpFrame = Time.frameCount + 1;
    }

    public void SetBatteryLevel(int level)
    {
        m_battery = level;
    }

    /// <summary>A fresh controller with no input, and the default distances (for tests).</summary>
    public static void Reset()
    {
        m_Controller = new HVRController();
        m_DefaultDistance = 10f;
        m_ObjForwardDir = 0.1f;
    }
}

namespace HVRCORE
{
    public enum ButtonType
    {
        Forward,
        Back,
        M,
        T,
        Mutli,
        TriggerLeft,
        TriggerRight
    }
}

namespace HVRSampleUtil
{
    /// <summary>The controller's laser; m_Line is the object the ray starts from (wired in the scene).</summary>
    public class HVRLinePointer : MonoBehaviour
    {
        public static HVRLinePointer Instance;
        public GameObject m_Line;

        void Awake()
        {
            Instance = this;
        }
    }
}

namespace HVR.Basic
{
    /// <summary>Which hand a controller is held in (src only imports this namespace).</summary>
    public enum HandType
    {
        Left,
        Right
    }
}
