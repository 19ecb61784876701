/*
 * Line intersection tests: a 2D segment-versus-segment check built from cross products, and a 3D
 * check that also returns the crossing point on the first line.
 */
using UnityEngine;

public class Intersection
{

    static bool FasterLineSegmentIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
    {

        Vector2 p21, p34, p13;
        p21 = p2 - p1;
        p34 = p3 - p4;
        p13 = p1 - p3;

        // d and s are the crossing-parameter numerators for the first and second segment, and n is
        // their shared denominator; each segment is hit only when its numerator divided by n lies
        // in 0..1.
        float d = p34.y * p13.x - p34.x * p13.y;
        float n = p21.y * p34.x - p21.x * p34.y;
        float s = p21.x * p13.y - p21.y * p13.x;


        float bottom = n;
        bool intersects = true;

        // A zero n means the segments are parallel or collinear, which is reported as no
        // intersection.
        if (n == 0 || bottom == 0)
        {
            intersects = false;
        }
        else
        {
            // Tests 0 ≤ d/n ≤ 1 without dividing, with the bounds reversed when n is negative.
            if (n > 0) { if (d < 0 || d > n) { intersects = false; } }
            else { if (d > 0 || d < n) { intersects = false; } }

            if (intersects == true && bottom > 0)
            {
                if (s < 0 || s > bottom) { intersects = false; }
            }
            else
            {
                if (s > 0 || s < bottom) { intersects = false; }
            }
        }
        return intersects;
    }

    public static bool LineLineIntersection(out Vector3 intersection, Vector3 linePoint1, Vector3 lineVec1, Vector3 linePoint2, Vector3 lineVec2)
    {        
        intersection = Vector3.zero;
        Vector3 lineVec3 = linePoint2 - linePoint1;
        Vector3 crossVec1and2 = Vector3.Cross(lineVec1, lineVec2);
        Vector3 crossVec3and2 = Vector3.Cross(lineVec3, lineVec2);

        float planarFactor = Vector3.Dot(lineVec3, crossVec1and2);        

        //is coplanar
        if (Mathf.Abs(planarFactor) < 0.00001f)
        {
            // s is the parameter along lineVec1 and is accepted only in 0..1, while the second
            // line is unbounded. For parallel lines the cross product is zero, so s is 0/0, which
            // is NaN; both comparisons then fail and false is returned.
            float s = Vector3.Dot(crossVec3and2, crossVec1and2) / crossVec1and2.sqrMagnitude;
            if (s >= 0.0f && s <= 1.0f)
            {
                intersection = linePoint1 + (lineVec1 * s);
                return true;
            }
        }
        return false;

    }
}
