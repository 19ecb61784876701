/*
 * Rounds the corners of a polyline with circular arcs and builds a flat strip mesh along the
 * result. CalculateRoundedRoll walks each interior corner, giving roundedCorner the last point
 * emitted so far, the corner and the next point. roundedCorner fits an arc in the plane of those
 * three points and advances a running path length shared through a ref value. OptimizePoint can
 * first insert detour points at turns sharper than 150 degrees in the XZ plane, and
 * GetMeshRoundedRoll chains rounding, optional splitting and GetMesh.
 */
using System.Collections.Generic;
using UnityEngine;

public class CurvedRoll
{
	public static List<Vector3> CalculateRoundedRoll(List<Vector3> points, float radius, float anglestep)
	{
		List<Vector3> outpoints = new List<Vector3>();
		outpoints.Add(points[0]);
		
		// Each corner starts from the end of the previous arc, not from the original point; at
		// least two points are needed.
		for(int i = 0; i < points.Count -2; i++)
		{
			float segment = 0f;
			float distance = 0f;
			outpoints.AddRange(roundedCorner(outpoints[outpoints.Count -1], points[i+1], points[i+2], radius, anglestep, out segment, ref distance));
		}
		
		outpoints.Add(points[points.Count-1]);
		return outpoints;
	}
	
	public static List<Vector3> CalculateRoundedRoll(List<Vector3> points, float radius, float anglestep, out List<float> lenghts)
	{
		List<Vector3> outpoints = new List<Vector3>();
		lenghts = new List<float>();
		
		outpoints.Add(points[0]);
		float distance = 0f;
		float segment = 0f;
		// lenghts starts with 0, gets the running distance where each corner's arc begins, and
		// ends with that distance plus the whole last original segment.
		lenghts.Add(segment);
		for(int i = 0; i < points.Count -2; i++)
		{
			outpoints.AddRange(roundedCorner(outpoints[outpoints.Count -1], points[i+1], points[i+2], radius, anglestep, out segment, ref distance));
			lenghts.Add(segment);
		}
		
		outpoints.Add(points[points.Count-1]);
		lenghts.Add(distance + Vector3.Distance(points[points.Count-1], points[points.Count-2]));
		return outpoints;
	}
	
	public static List<Vector3> OptimizePoint(List<Vector3> _points, float radius)
	{
		List<Vector3> points = new List<Vector3>(_points);
		List<Vector3> outpoints = new List<Vector3>();
		
		outpoints.Add(points[0]);
		int stage1 = 1;
		int correctingInterval = 0;
		for (int i = 1; i < points.Count -1; i ++) {
			outpoints.Add(points[i]);

			// stage1 tracks the next original index and is bumped past each inserted point;
			// correctingInterval allows one insertion until i reaches stage1 again, which bounds
			// how many points are added.
			if(i == stage1)
			{
				stage1++;
				correctingInterval = 0;
			}

			float angle = signedAngle(points[i] - points[i-1], points[i+1] - points[i]);
			// A turn past 150 degrees gets a point 2.5 radius to the side of points[i], in a frame
			// facing the incoming direction, kept at points[i] height; the angle's sign picks the
			// side.
			if (angle > 150) {				
				Vector3 dir = points[i] - points[i-1];
				Matrix4x4 mx = Matrix4x4.TRS(points[i], Quaternion.LookRotation(dir), Vector3.one);
				
				if(correctingInterval < 1)
				{
					Vector3 result = mx.MultiplyPoint3x4(new Vector3(radius * 2.5f, 0, 0));
					points.Insert(i + 1, new Vector3(result.x, points[i].y, result.z));
					stage1++;
					correctingInterval++;
				}
				else
				{
					i = stage1-1;
				}
			}
			else if(angle < -150){

				Vector3 dir = points[i] - points[i-1];
				Matrix4x4 mx = Matrix4x4.TRS(points[i], Quaternion.LookRotation(dir), Vector3.one);
				
				if(correctingInterval < 1)
				{
					Vector3 result = mx.MultiplyPoint3x4(new Vector3(-radius * 2.5f, 0, 0));
					points.Insert(i + 1, new Vector3(result.x, points[i].y, result.z));
					stage1++;
					correctingInterval++;
				}
				else
				{
					i = stage1-1;
				}
			}
		}
		outpoints.Add(points[points.Count-1]);
		return outpoints;
	}
	
	public static Mesh GetMeshRoundedRoll(List<Vector3> points, float radius, float anglestep, float width, bool segmented)
	{
		List<Vector3> outpoints = CalculateRoundedRoll(points, radius, anglestep);
		
		if(segmented)
		{
			for(int i = 0; i < outpoints.Count -2; i ++)
			{
				// A span longer than width gets a point width along it, and the shorter remainder
				// is checked again, so 2.5 width becomes width, width and 0.5 width; the last span
				// is never split because the loop stops at Count - 2.
				if(Vector3.Distance(outpoints[i], outpoints[i+1]) > width)
				{
					Vector3 dir = (outpoints[i+1] - outpoints[i]).normalized;
					outpoints.Insert(i+1, outpoints[i] + (dir * width));
				}
			}
		}

		return GetMesh(outpoints, width);
	}
	
	// Cálculo dos pontos que representam o arredondamento ao redor de um ponto de dobra
	private static List<Vector3> roundedCorner(Vector3 _p1, Vector3 _angularPoint, Vector3 _p2, float radius, float anglestep, out float segmentstart, ref float distance)
	{
		// Keeps the requested radius for the short-leg test below, since radius may shrink when
		// the arc is clamped.
		float effectiveRadius = radius;
		List<Vector3> outpoints = new List<Vector3>();
		
		Vector3 dir = _angularPoint - _p1;
		Vector3 diro = _p2 - _p1;
		
		Vector3 cross = Vector3.Cross(dir, diro);
		
		
		// Local frame at _p1 facing the corner, with up normal to the plane of the three points,
		// so the arc is computed in local x and z.
		Matrix4x4 m = Matrix4x4.TRS(_p1, Quaternion.LookRotation(dir, cross), Vector3.one);
		Vector3 p1 =  Vector3.zero;
		
		Vector3 p2 =  m.inverse.MultiplyPoint3x4(_angularPoint);
		Vector3 p3 =  m.inverse.MultiplyPoint3x4(_p2); 
		
		
		
		float theta1 = p2.x - p1.x;
		float lambda1 =p2.z - p1.z;
		float theta2 = p2.x - p3.x;
		float lambda2 = p2.z - p3.z;
		
		// Half the angle between the legs; the tangent distance from the corner is radius over its
		// tangent, so a right-angle corner gives neededSegment equal to radius.
		float angst = (Mathf.Atan2(lambda1,theta1) - Mathf.Atan2(lambda2,theta2))/2;
		float distOffset = Mathf.Abs(Mathf.Tan(angst));
		
		float neededSegment = radius / distOffset;
		
		float control1Length = GetLength(theta1,lambda1);
		float control2Length = GetLength(theta2,lambda2);
		float lesserLength = Mathf.Min(control1Length,control2Length);
		
		// If the tangent points would fall past the shorter leg they move to its end and the
		// radius shrinks to match: radius 10 at a right angle with legs 6 and 20 becomes 6.
		if(neededSegment > lesserLength)
		{
			neededSegment = lesserLength;
			radius = lesserLength * distOffset;
		}
		
		Vector3 control1 = GetProportionPoint(p2, neededSegment, control1Length, theta1, lambda1);
		Vector3 control2 = GetProportionPoint(p2, neededSegment, control2Length, theta2, lambda2);
		
		//When both curvepoint at same position, when let it be.
		float middlePointx = p2.x*2-control1.x-control2.x;
		float middlePointz = p2.z*2-control1.z-control2.z;
		
		// A corner closer to _p1 than half the requested radius adds no points and no distance.
		if(Vector3.Distance(_angularPoint, _p1) < effectiveRadius /2)
		{
			segmentstart = distance;
			return outpoints;
		}
		
		// A zero bisector means the legs run straight through, so the corner itself is emitted.
		if(middlePointx == 0 && middlePointz == 0)
		{
			outpoints.Add(new Vector3(_angularPoint.x, _angularPoint.y, _angularPoint.z));
			distance +=Vector3.Distance(_angularPoint, _p1);
			segmentstart = distance;
			return outpoints;
		}
		
		// The sum of both corner-to-tangent vectors points along the bisector; stepping back from
		// the corner by the root of neededSegment squared plus radius squared reaches the arc
		// centre.
		float middleMagnet = GetLength(middlePointx,middlePointz);
		float neededSegmentLength = GetLength(neededSegment, radius);
		Vector3 middlePoint = GetProportionPoint(p2, neededSegmentLength, middleMagnet, middlePointx, middlePointz);
		
		float angle1 = Mathf.Atan2(control1.z - middlePoint.z , control1.x - middlePoint.x);
		float angle2 = Mathf.Atan2(control2.z - middlePoint.z , control2.x - middlePoint.x);
		float length = angle2 - angle1;
		
		// A negative sweep starts from the other tangent point and is reversed after sampling; a
		// sweep above pi is replaced by the arc the other way.
		bool invert = false;
		if(length < 0)
		{
			invert = true;
			angle1 = angle2;
			length = -length;
		}
		
		if(length > Mathf.PI)
		{
			length = -(Mathf.PI*2 - length);
		}
		
		// At least one sample; a 90 degree sweep with anglestep 10 gives 9 points at 0 to 80
		// degrees, the end angle itself not emitted.
		int intervals = Mathf.Max(1, Mathf.FloorToInt(Mathf.Abs((length * Mathf.Rad2Deg / anglestep))));
		float step = length / intervals;
		
		for (int i = 0; i < intervals; i++) 
		{
			float cx = middlePoint.x + (Mathf.Cos(angle1 + i * step) * radius);
			float cy = middlePoint.z + (Mathf.Sin(angle1 + i * step) * radius);
			
			outpoints.Add(new Vector3(cx, p2.y, cy));			
		}
		
		if(invert)
		{
			outpoints.Reverse();
		}
		
		for(int i = 0; i < outpoints.Count; i ++)
		{
			outpoints[i] = m.MultiplyPoint3x4(outpoints[i]);
		}
		//Calculo para descobrir onde começa o arredondamento
		distance += Vector3.Distance(outpoints[0],_p1);
		segmentstart = distance;
		// distance ends at the last arc point, which the next corner receives as its start.
		for(int i = 0; i < outpoints.Count -1; i ++)
		{
			distance += Vector3.Distance(outpoints[i+1],outpoints[i]);
		}
		return outpoints;
	}
	
	private static float GetLength(float dx, float dy)
	{
		return Mathf.Sqrt(dx*dx + dy*dy);
	}
	
	/// <summary>
	/// Steps from point against (dx, dy) by segment over length of that vector, keeping y.
	/// </summary>
	private static Vector3 GetProportionPoint(Vector3 point, float segment, float length, float dx, float dy){
		float factor = segment/length;
		return new Vector3(point.x-dx*factor, point.y, point.z-dy*factor );
	}
	
	// criação do mesh da dobra
	public static Mesh GetMesh(List<Vector3> points, float width)
	{
		Mesh mesh = new Mesh();
		
		List<Vector3> newvertices = new List<Vector3>();
		List<int> newtriangles = new List<int>();
		List<Vector2> newUv = new List<Vector2>();
		
		// Vertex pairs sit width/2 to either side of each point, in a frame looking from the next
		// point back to this one with world up.
		Vector3 dir = points[0] - points[1];
		Matrix4x4 m = Matrix4x4.TRS(points[0], Quaternion.LookRotation(dir, Vector3.up), Vector3.one);

		newvertices.Add(m.MultiplyPoint3x4(new Vector3(-width/2, 0, 0)));
		newvertices.Add(m.MultiplyPoint3x4(new Vector3(width/2, 0, 0)));
		newUv.Add(new Vector2(0,0));
		newUv.Add(new Vector2(1,0));
		
		float uvHeight = 0f;
		for(int i = 0; i < points.Count -1; i ++)
		{
			dir = points[i] - points[i+1];
			m = Matrix4x4.TRS(points[i], Quaternion.LookRotation(dir, Vector3.up), Vector3.one);
			
			// Moving -dir.magnitude along local forward lands on points[i+1], so pair k belongs to
			// point k.
			newvertices.Add(m.MultiplyPoint3x4(new Vector3(-width/2, 0, -dir.magnitude)));
			newvertices.Add(m.MultiplyPoint3x4(new Vector3(width/2, 0, -dir.magnitude)));
			
			// V grows by segment length over width, so the texture repeats once per width of
			// length.
			uvHeight += dir.magnitude/width;
			
			newUv.Add(new Vector2(0,uvHeight));
			newUv.Add(new Vector2(1,uvHeight));
			
			// Two triangles per segment join pairs i and i+1, vertex indices 2i to 2i+3.
			newtriangles.Add((i * 2) + 1);
			newtriangles.Add((i * 2) + 3);
			newtriangles.Add((i * 2) + 0);
			newtriangles.Add((i * 2) + 2);
			newtriangles.Add((i * 2) + 0);
			newtriangles.Add((i * 2) + 3);
		}


		mesh.vertices = newvertices.ToArray();
		mesh.triangles = newtriangles.ToArray();
		mesh.uv = newUv.ToArray();
		mesh.normals = newvertices.ToArray();
		
		
		return mesh;
	}
	
	/// <summary>
	/// Angle in the XZ plane between -180 and 180; turning from +x to +z gives -90, because a
	/// positive cross z flips the sign.
	/// </summary>
	public static float signedAngle(Vector3 from, Vector3 to)
	{
		Vector2 p1 = new Vector2(from.x, from.z);
		Vector2 p2 = new Vector2(to.x, to.z);
		float angle = Vector2.Angle(p1,p2);
		
		if(Vector3.Cross(p1,p2).z > 0)
		{
			angle = 360-angle;
		}
		
		if(angle > 180)
		{
			angle -=360;
		}
		
		return angle;
	}
}
