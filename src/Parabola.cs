/*
 * On a W press, samples y = a·x² + b·x + c at 2·_Num points spaced _Length/_Num apart along Z,
 * centred on the prefab's position with its Y added. It then replaces the clones from the last
 * press with new ones at those points, parented to this object.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class Parabola : MonoBehaviour {
    public GameObject _prefabCube;
    public float _c;
    public int _Num=25;
    public float _Length=20;
    public float _a=1;
    public float _b=1;
    private List<Vector3> m_List = new List<Vector3>(); 
    private List<GameObject> m_lstGo = new List<GameObject>();
    public Parabola() { }
    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.W))
        {
            Vector3 vecPos = _prefabCube.transform.position;
            Vector3 vecRig = _prefabCube.transform.forward;
            int i = 0;
            // With _Length 20 and _Num 25 the spacing is 0.8, so x runs from -20 to 19.2 and the
            // point at +20 is never reached.
            float fLengthUnit = _Length / _Num;
            for (i = -_Num; i < _Num; i++)
            {
                float fInterX = fLengthUnit * i;
                float fInterY = vecPos.y + _a * fInterX * fInterX + _b * fInterX + _c;
                m_List.Add(new Vector3(vecPos.x, fInterY, vecPos.z + fInterX));
            }
            for (i = 0; i < m_lstGo.Count; i++)
            {
                Destroy(m_lstGo[i]);
            }
            m_lstGo.Clear();
            for (i = 0; i < _Num * 2; i++)
            {
                m_lstGo.Add((GameObject)Instantiate(_prefabCube, m_List[i], Quaternion.identity));
                m_lstGo[i].transform.parent = transform;
            }
            // Cleared after use so the next press starts at index 0 again.
            m_List.Clear();
        }
    }
}
