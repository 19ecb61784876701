using System;
using System.Collections.Generic;
using UnityEngine;

public class CamutRoll
{
    /// <summary>
    /// Calculate all of the points of the curve through the given points. Control points are added at both ends of the list.
    /// </summary>
    public static List<Vector3> calculateCatmullRomSpline(List<Vector3> points, Int32 loops)
    {
        List<Vector3> Vector3s = new List<Vector3>();

        //calculate the first control point

        //P0 = P1 - (P2 - P1)
        Vector3 p0 = points[0] - (points[1] - points[0]);
        points.Insert(0, p0);


        //calculate the last two control points
        Vector3 pnplus1_0 = points[points.Count - 1] - points[points.Count - 2];
        points.Add(points[points.Count - 1] + pnplus1_0);

        points.Add(points[points.Count - 1] + pnplus1_0);

        //calculate points on the curve
        for (Int32 pos = 1; pos < points.Count - 2; pos++)
        {
            // Each arc leaves out its start point, so joints are not duplicated and the first
            // given point is absent from the output.
            Vector3s.AddRange(calculateCatmullRomSpline(points, pos, loops));
        }

        return Vector3s;
    }

    /// <summary>
    /// Calculates Catmull-Rom splines (i.e. curves). The output is one arc of the curve using the point before the given position,
    /// the given position and the two points after it.
    /// </summary>
    /// <param name="points">List of points representing the curve.</param>
    /// <param name="pos">The position after which the arc will be calculated. Uses the point before it, this point and the 2 points after it to control the line.</param>
    /// <param name="loops">The Vector3s along the curve to calculate per point. This is the number of vertices that will be calculated between p1 and p2.</param>
    /// <returns>Returns a list of points that are to be drawn using LineRenderer.SetPositions().</returns>
    public static List<Vector3> calculateCatmullRomSpline(List<Vector3> points, int pos, Int32 loops)
    {
        List<Vector3> finalVector3s = new List<Vector3>();

        //get the current point (p1) and the next (p2). Then get control points 1 and 2 (typically indicated as p0,p3).
        Vector3 p0 = points[pos - 1];
        Vector3 p1 = points[pos];
        Vector3 p2 = points[pos + 1];
        Vector3 p3 = points[pos + 2];

        //make our calculations
        for (Int32 i = 1; i <= loops; i++)
        {
            //create the Vector3 at this local time and save the value in our final list of Vector3 points.
            float t = (float)i / (float)loops;

            finalVector3s.Add(GetCatmullRomPosition(t, p0, p1, p2, p3));
        }

        return finalVector3s;

    }

    private static Vector3 GetCatmullRomPosition(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        //The coefficients of the cubic polynomial (except the 0.5f *)
        Vector3 a = 2f * p1;
        Vector3 b = p2 - p0;
        Vector3 c = 2f * p0 - 5f * p1 + 4f * p2 - p3;
        Vector3 d = -p0 + 3f * p1 - 3f * p2 + p3;

        //The cubic polynomial: a + b * t + c * t^2 + d * t^3
        Vector3 pos = 0.5f * (a + (b * t) + (c * t * t) + (d * t * t * t));

        return pos;
    }

    /// <summary>
    /// Same curve as GetCatmullRomPosition written as per-point weights. At t=0 the weights are 0,
    /// 1, 0, 0.
    /// </summary>
    private static Vector3 PointOnCurve(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        Vector3 A;
        A = new Vector3();
        float s = 0.5f;
        float b0 = ((-t + 2f) * t - 1f) * t * s;
        float b1 = ((3f * t - 5f) * t * t + 2f) * s;
        float b2 = ((-3f * t + 4f) * t + 1f) * t * s;
        float b3 = (t - 1f) * t * t * s;
        A.x = (p0.x * b0 + p1.x * b1 + p2.x * b2 + p3.x * b3);
        A.y = (p0.y * b0 + p1.y * b1 + p2.y * b2 + p3.y * b3);
        A.z = (p0.z * b0 + p1.z * b1 + p2.z * b2 + p3.z * b3);

        return A;
    }

}
