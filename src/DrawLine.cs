/*
 * Samples a quartic Bézier curve through the first five transforms in gameOjbet_tran. Init finds
 * each point by four rounds of linear interpolation at the same t (de Casteljau). OnDrawGizmos
 * rebuilds the points on every gizmo pass and joins them with yellow lines. On a W press, Update
 * rebuilds them too and puts a cube clone at every fourth sample.
 */
using UnityEngine;
using System.Collections.Generic;


public class DrawLine : MonoBehaviour
{
    public GameObject _goCube;
    public GameObject ball;
    public int uNum=50;
    public List<Transform> gameOjbet_tran = new List<Transform>();
    private List<Vector3> point = new List<Vector3>();
    public float Speed = 1f;
    private float Timer;
    public float Time1 = 2f;
    private int i = 1;
    private List<GameObject> m_lstGo = new List<GameObject>();
    public DrawLine() { }
    /// <summary>
    /// Needs at least five entries in gameOjbet_tran and reads their world positions each call, so
    /// the curve follows the control objects as they move.
    /// </summary>
    void Init()
    {
        point = new List<Vector3>();
        for (int i = 0; i < uNum; i++)
        {
            // t = i/uNum runs from 0 to (uNum-1)/uNum, so the fifth control point itself is never
            // sampled; with uNum 50 the last t is 0.98.
            Vector3 pos1 = Vector3.Lerp(gameOjbet_tran[0].position, gameOjbet_tran[1].position, (float)i / (float)uNum);
            Vector3 pos2 = Vector3.Lerp(gameOjbet_tran[1].position, gameOjbet_tran[2].position, (float)i / (float)uNum);
            Vector3 pos3 = Vector3.Lerp(gameOjbet_tran[2].position, gameOjbet_tran[3].position, (float)i / (float)uNum);
            Vector3 pos4 = Vector3.Lerp(gameOjbet_tran[3].position, gameOjbet_tran[4].position, (float)i / (float)uNum);

            // Each round halves the number of points (4 to 3, 3 to 2, 2 to 1), and the single
            // point left after the last round lies on the curve.
            Vector3 pos5 = Vector3.Lerp(pos1, pos2, (float)i / (float)uNum);
            Vector3 pos6 = Vector3.Lerp(pos2, pos3, (float)i / (float)uNum);
            Vector3 pos7 = Vector3.Lerp(pos3, pos4, (float)i / (float)uNum);

            Vector3 pos8 = Vector3.Lerp(pos5, pos6, (float)i / (float)uNum);
            Vector3 pos9 = Vector3.Lerp(pos6, pos7, (float)i / (float)uNum);
            Vector3 vecResult = Vector3.Lerp(pos8, pos9, (float)i / (float)uNum);
            point.Add(vecResult);
        }
    }
    void Update()
    {
        if (_goCube == null)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.W))
        {
            Init();
            for (int i = 0; i < m_lstGo.Count; i++)
            {
                Destroy(m_lstGo[i]);
            }
            m_lstGo.Clear();
            for (int i = 0; i < point.Count; i++)
            {
                // Keeps indices 0, 4, 8, …; with uNum 50 that is 13 cubes, the last at index 48.
                if (i % 4 != 0)
                    continue;
                GameObject pPoint =Instantiate(_goCube) as GameObject;
                m_lstGo.Add(pPoint);
                pPoint.transform.parent = transform;
                pPoint.transform.localPosition = point[i];
            }
        }
    }
    void OnDrawGizmos()
    {
        Init();
        Gizmos.color = Color.yellow;
        // Joins each sample to the next one, so fewer than two points draws nothing.
        for (int i = 0; i < point.Count - 1; i++)
        {
            Gizmos.DrawLine(point[i], point[i + 1]);
        }
    }
}
