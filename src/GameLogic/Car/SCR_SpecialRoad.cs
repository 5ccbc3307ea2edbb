/*
 * Holds the waypoints of one special road, which are the children of its "parent_Roads" child in
 * hierarchy order. The list is built on first need by Start or GetRoadPos, and SCR_CarMoveMgr
 * reads it to follow the road. GetRoadPos maps a time within fAllTime to a point along those
 * waypoints.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameLogic.Car
{
    class SCR_SpecialRoad : MonoBehaviour
    {
        public ERoadType _eRoadType;
        [HideInInspector]
        public List<Transform> lstTransform { get; private set; }
        void Start()
        {
            // Init is lazy, so GetRoadPos works even if it is called before Start.
            if (lstTransform == null)
            {
                Init();
            }

        }

        void Init()
        {
            lstTransform = new List<Transform>();
            Transform pTraRoad = transform.Find("parent_Roads");
            int i = 0;
            for (i = 0; i < pTraRoad.childCount; i++)
            {
                lstTransform.Add(pTraRoad.GetChild(i));
            }
        }

        public Vector3 GetRoadPos(float fCurTime, float fAllTime)
        {
            if (lstTransform == null)
            {
                Init();
            }
            // Spreads the time over the waypoints; both indices are capped at the last one, so
            // times past fAllTime stay at the end. With 10 points, fAllTime 5 and fCurTime 2.3,
            // fIndex is 4.6, so the result blends points 4 and 5 by (46 % 10)/10 = 0.6, the
            // fractional part.
            float fIndex = (lstTransform.Count / fAllTime) * fCurTime;
            int indexMin = Mathf.Min(lstTransform.Count - 1, Mathf.FloorToInt(fIndex));
            int indexMax = Mathf.Min(lstTransform.Count - 1, Mathf.CeilToInt(fIndex));
            return Vector3.Lerp(lstTransform[indexMin].position, lstTransform[indexMax].position, (fIndex * 10) % 10 / 10);
        }
    }

}
