// Stand-in for iTween (outside tweening library): a small working MoveTo along a path.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// MoveTo adds one of these to the target; it moves the target along the path's points at a
/// constant speed in Update, then removes itself.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear
    }

    private List<Vector3> m_points = new List<Vector3>();
    private int m_next;
    private float m_speed;
    private bool m_orient;

    /// <summary>
    /// args: "path" (Transform[]), "speed" (units per second), "easeType" (only linear),
    /// "movetopath" (true: start from the current position), "orienttopath" (face along the path).
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        // As iTween does, a new move replaces the one running on the same object.
        iTween old = target.GetComponent<iTween>();
        if (old != null)
        {
            Destroy(old);
        }
        iTween tween = target.AddComponent<iTween>();
        tween.m_speed = System.Convert.ToSingle(args["speed"]);
        tween.m_orient = args.ContainsKey("orienttopath") && (bool)args["orienttopath"];
        foreach (Transform t in (Transform[])args["path"])
        {
            tween.m_points.Add(t.position);
        }
        // movetopath: travel from where the object is; otherwise it starts at the path's start.
        bool fromHere = args.ContainsKey("movetopath") && (bool)args["movetopath"];
        if (!fromHere && tween.m_points.Count > 0)
        {
            target.transform.position = tween.m_points[0];
        }
    }

    void Update()
    {
        float step = m_speed * Time.deltaTime;
        while (m_next < m_points.Count)
        {
            Vector3 pos = transform.position;
            Vector3 to = m_points[m_next] - pos;
            float dist = to.magnitude;
            if (m_orient && dist > 0f)
            {
                transform.forward = to;
            }
            if (dist > step)
            {
                transform.position = pos + to / dist * step;
                return;
            }
            transform.position = m_points[m_next];
            step -= dist;
            m_next++;
        }
        Destroy(this);
    }
}
