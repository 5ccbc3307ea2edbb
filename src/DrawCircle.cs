/*
 * On each W press, rebuilds a descending spiral of clones of _goCube under this object. It first
 * destroys the clones from the last press, then samples the circle every m_Theta radians while
 * stepping Y down, and places one child clone at each sample's local position. Nothing happens
 * while no cube is assigned.
 */
using UnityEngine;
using System.Collections.Generic;


public class DrawCircle : MonoBehaviour
{
    public GameObject _goCube;
    public float m_Radius = 1;
    public float m_Theta = 0.1f;
    private List<Vector3> m_List = new List<Vector3>();
    private List<GameObject> m_lstGo = new List<GameObject>();
    public DrawCircle() { }

    void Update()
    {
        if (_goCube == null)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.W))
        {
            for(int i = 0;i < m_lstGo.Count;i++)
            {
                Destroy(m_lstGo[i]);
            }
            m_lstGo.Clear();
            m_List.Clear();
            // A step of zero or less would never reach 2π, so the loop would not end; the floor
            // also bounds how many clones one press can create.
            if (m_Theta < 0.0001f)
            {
                m_Theta = 0.0001f;
            }
            float fY = 0;
            // Spreads a drop of 9.5 units over one full turn. With m_Theta 0.1 there are 2π/0.1 ≈
            // 62.8 steps, so each sample sits about 0.151 below the previous one.
            float fDiffY = 9.5f / (2 * Mathf.PI / m_Theta);
            float theta=0;
            while (theta < 2*Mathf.PI)
            {
                float fX = m_Radius * Mathf.Cos(theta);
                float fZ = m_Radius * Mathf.Sin(theta);
                Vector3 vecPos = new Vector3(fX, fY, fZ);
                fY -= fDiffY;
                m_List.Add(vecPos);
                theta += m_Theta;
            }
            for(int i = 0;i < m_List.Count;i++)
            {
                m_lstGo.Add(Instantiate(_goCube) as GameObject);
                m_lstGo[i].transform.parent = transform;
                m_lstGo[i].transform.localPosition = m_List[i];
            }
        }
    }
}
