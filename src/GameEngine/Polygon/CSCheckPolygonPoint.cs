/*
 * Provides point and segment tests on the XZ plane, ignoring y, and uses them to decide whether a
 * point lies inside a polygon by counting crossings of a ray. A lazily created shared instance is
 * reached through f_instance.
 */
using UnityEngine;

namespace GameEngine.Polygon
{
    public class CSCheckPolygonPoint
    {
        private static CSCheckPolygonPoint ms_instance;
        public static CSCheckPolygonPoint f_instance
        {
            get
            {
                if (ms_instance == null)
                {
                    ms_instance = new CSCheckPolygonPoint();
                }
                return ms_instance;
            }
        }

        private float Multiply(Vector3 p1, Vector3 p2, Vector3 p0)
        {
            // This is the cross product of p1-p0 and p2-p0 in XZ. Its sign gives the turn from p0
            // to p1 to p2, and zero means the three points are collinear.
            return ((p1.x - p0.x) * (p2.z - p0.z) - (p2.x - p0.x) * (p1.z - p0.z));
        }

        public bool IsOnline(Vector3 p1,Vector3 p2,Vector3 p0)
        {
            // float.Epsilon is the smallest positive float, so this needs an exact zero cross
            // product; the products of differences then require p0 to lie within the segment's x
            // and z range.
            return Mathf.Abs(Multiply(p1, p2, p0)) < float.Epsilon && ((p0.x - p1.x) * (p0.x - p2.x) <= 0) && ((p0.z - p1.z) * (p0.z - p2.z) <= 0);
        }

        public bool Intersect(Vector3 p1, Vector3 p2, Vector3 pStart,Vector3 pEnd)
        {
            return
                (Mathf.Max(p1.x, p2.x) >= Mathf.Min(pStart.x, pEnd.x)) &&
                (Mathf.Max(pStart.x, pEnd.x) >= Mathf.Min(p1.x, p2.x)) &&
                (Mathf.Max(p1.z, p2.z) >= Mathf.Min(pStart.z, pEnd.z)) &&
                (Mathf.Max(pStart.z, pEnd.z) >= Mathf.Min(p1.z, p2.z)) &&
                (Multiply(pStart, p2, p1) * Multiply(p2, pEnd, p1) >= 0) &&
                (Multiply(p1, pEnd, pStart) * Multiply(pEnd, p2, pStart) >= 0);
        }

        public bool InPolygon(Vector3 point,Vector3[] arrPos)
        {
            int nCount = 0;
            // Edges run from arrPos[i] to arrPos[i+1] with no wrap, so a closed polygon repeats
            // its first point at the end. Example: for (0,0),(2,0),(2,2),(0,2),(0,0) in x,z and
            // the point (1,1), both horizontal edges are skipped, the x=2 edge is not reached, the
            // x=0 edge is crossed, the count is 1, and the result is true.
            int nsum = arrPos.Length - 1;
            Vector3 pLeft = point;
            Vector3 pRight = point;
            // The ray runs from the point toward x = float.MinValue at the point's z.
            pRight.x = float.MinValue;

            for (int i = 0; i < nsum; i++)
            {
                Vector3 start = arrPos[i];
                Vector3 end = arrPos[i + 1];
                if (IsOnline(start,end,pLeft))
                {
                    nCount++;
                    break;
                }

                //平行时舍去
                if (Mathf.Abs(start.z - end.z) < float.Epsilon)
                {
                    continue;
                }
            

                if (IsOnline(pLeft, pRight, start))
                {
                    // A vertex on the ray counts only for the edge where it is the higher-z end,
                    // so a vertex where the boundary passes through the ray is counted once.
                    if (start.z > end.z)
                        nCount++;
                }
                else if (IsOnline(pLeft, pRight, end))
                {
                    if (end.z > start.z)
                        nCount++;
                }
                else if (Intersect(pLeft, pRight, start, end))
                {
                    nCount++;
                }

            }

            if (nCount % 2 == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
