/*
 * Poses a boarding arm, a chain of m_armParts whose rest poses Start saves, against a goal.
 * Setting IK_GOAL computes m_realGoalPosition beside the goal. SetObjToTargetAnim resets the arm,
 * has ComputeIk record the best local poses, and resets again. IkAnim then blends the parts to
 * those poses, extends the telescoping section, tilts part 1 to the goal height and turns the
 * door. After pose changes, UpdateNullObjects copies the pose of each null transform onto the
 * door, wheel and wheel support. The telescoping section has its own state, set at once by
 * SetMovingArm or over frames by SetMovingArmAnim.
 */
using UnityEngine;
using System.Collections;
using System;

public class AirportArmIk : MonoBehaviour
{
	public enum MOVING_ARM_STATE
	{
		COMPRESSED	= 0,
		EXTENDED	= 1,
		MOVING		= 2
	}
	
	public Transform[] m_armParts;
	public Transform m_door;
	public Transform m_wheel;
	public Transform m_wheelSupport;
	public Transform m_doorNull;
	public Transform m_wheelSupportNull;
	public Transform m_wheelNull;

	public Transform m_gatePoint;
	public string m_taxiwayPointID;

	Transform m_shadowPlane2Parent;
	public Transform m_shadowPlane2;
	public Transform m_shadowPlane3;
	Transform m_shadowPlane3Parent;
	
	public Transform m_aligmentDoorObj;
	MOVING_ARM_STATE m_movingArmState;
	
	public Transform m_movingArm;
	/// <summary>
	/// Per-frame step for compress and extend; at 0.01 a full move takes about 100 frames.
	/// </summary>
	float m_movingArmSlerpIncrement 	= 0.01f;
	/// <summary>
	/// Z scale of m_movingArm when compressed; when extended it is scale one.
	/// </summary>
	float m_movingArmCompressedScale	= 0.2f;
	
	Vector3[] m_startLocalPos;
	Quaternion[] m_startLocalRot;
	
	Vector3[] m_ikLocalPos;
	Quaternion[] m_ikLocalRot;
	
	/// <summary>
	/// Per-part blend steps in IkAnim; at 0.015 each part needs about 67 frames to reach a factor
	/// of 1.
	/// </summary>
	float m_ikAnimRotateLerpFact		= 0.015f;
	float m_ikAnimTranslateLerpFact	= 0.015f;
	
	float m_ikStartArmVerticalAngle;
	Action m_ikAnimFinished;
	Transform m_ikGoal;
	public Transform IK_GOAL
	{
		get
		{
			return m_ikGoal;
		}
		set
		{
			m_ikGoal = value;
			ComputeRealGoalPosition();
		}
	}
	
	public int m_maxNumberOfIteration;
	
	float m_armLength;
	bool m_ikAnimInPlaying;
	/// <summary>
	/// Fraction of the door radius by which the real goal is set aside from IK_GOAL.
	/// </summary>
	float m_proximityTollerance = 0.9f;
	
	Vector3 m_realGoalPosition;
	
	/// <summary>
	/// Distance the wheel and its support hang below their nulls when fully compressed; the offset
	/// blends to 0 as the arm extends.
	/// </summary>
	float m_factorForWheel = 0.6f;
	
	public Transform m_armNulLEndObj
	{
		get
		{
			return m_doorNull;
		}
	}

	void Start()
	{
		// Starting from EXTENDED lets the SetMovingArm call below pass its state check and apply
		// the compressed pose.
		m_movingArmState = MOVING_ARM_STATE.EXTENDED;
		SetMovingArm(MOVING_ARM_STATE.COMPRESSED);
		
		m_startLocalPos = new Vector3[m_armParts.Length];
		m_startLocalRot = new Quaternion[m_armParts.Length];
		
		m_ikLocalPos = new Vector3[m_armParts.Length];
		m_ikLocalRot = new Quaternion[m_armParts.Length];
		
		for (int i = 0; i < m_armParts.Length; i++)
		{
			m_startLocalPos[i] = m_armParts[i].transform.localPosition;
			m_startLocalRot[i] = m_armParts[i].transform.localRotation;
		}
		
		// Straight-line length from the first to the last part; IkAnim's tilt phase turns it into
		// a height.
		m_armLength = (m_armParts[0].transform.localPosition - m_armParts[m_armParts.Length-1].transform.localPosition).magnitude;
		
		// The parents are kept so Reset can reattach the shadow planes that IkAnim detaches.
		m_shadowPlane2Parent = m_shadowPlane2.parent;
		m_shadowPlane3Parent = m_shadowPlane3.parent;
	}
	
	/// <summary>
	/// The door radius is the horizontal distance from the door to its first child. The goal is
	/// moved along its parent's right axis, toward the side given by the sign of the dot product of
	/// the door's right axis and the direction from the goal to the door. With a radius of 2 and a
	/// tolerance of 0.9, the goal moves 1.8 units.
	/// </summary>
	void ComputeRealGoalPosition ()
	{
		Vector3 doorFrontPoint = m_door.GetChild(0).position - m_door.position;
		doorFrontPoint.y = 0f;
		
		float doorRadius = doorFrontPoint.magnitude;
		
		Vector3 toVector = m_door.position - IK_GOAL.position;
		
		Vector3 offsetDir = Vector3.Dot(m_door.right, toVector.normalized) >= 0f ? -IK_GOAL.parent.right : IK_GOAL.parent.right;
		
		m_realGoalPosition = IK_GOAL.position + (offsetDir * doorRadius * m_proximityTollerance);
	}
	
	/// <summary>
	/// Call this after any change to the arm parts; otherwise the door, support and wheel stay
	/// where they were.
	/// </summary>
	void UpdateNullObjects ()
	{
		m_door.position 				= m_doorNull.position;
		m_door.rotation 				= m_doorNull.rotation;
		
		m_wheelSupport.position 		= m_wheelSupportNull.position;
		m_wheelSupport.rotation 		= m_wheelSupportNull.rotation;
	
		m_wheel.position 				= m_wheelNull.position;
		m_wheel.rotation 				= m_wheelNull.rotation;
	}
	
	public MOVING_ARM_STATE GetMovingArmState ()
	{
		return m_movingArmState;
	}
	
	/// <summary>
	/// The request is dropped if the arm is already in that state or still moving.
	/// </summary>
	public void SetMovingArmAnim (MOVING_ARM_STATE arm_state)
	{
		if (m_movingArmState != arm_state && m_movingArmState != MOVING_ARM_STATE.MOVING)
		{
			StartCoroutine(UpdateMovingArm(arm_state));
		}
	}
	
	/// <summary>
	/// Calling a step function with factor 1 applies the end pose in one call; requests made while
	/// MOVING are dropped.
	/// </summary>
	public void SetMovingArm (MOVING_ARM_STATE arm_state)
	{
		if (m_movingArmState != arm_state && m_movingArmState != MOVING_ARM_STATE.MOVING)
		{
			if (arm_state == MOVING_ARM_STATE.COMPRESSED)
			{
				float bb = 1f;
				SetArmCompressed(ref bb, 1f);
				m_movingArmState = MOVING_ARM_STATE.COMPRESSED;
			}
			
			if (arm_state == MOVING_ARM_STATE.EXTENDED)
			{
				float bb = 1f;
				SetArmExtended(ref bb, 1f);
				m_movingArmState = MOVING_ARM_STATE.EXTENDED;
			}
		}
	}
	
	/// <summary>
	/// The first Reset makes the solve start from the rest pose; the second returns the arm to it
	/// so IkAnim blends from rest. The callback runs when IkAnim finishes.
	/// </summary>
	public void SetObjToTargetAnim(Action finishedCBK = null)
	{
		if (m_ikAnimInPlaying == false)
		{
			m_ikAnimFinished = finishedCBK;
			
			Reset();
			ComputeIk();
			Reset();
			
			StartCoroutine(IkAnim());
		}
	}
	
	IEnumerator IkAnim ()
	{
		if (m_ikAnimInPlaying == false && IK_GOAL != null)
		{
			int idx = m_armParts.Length-1;
			m_ikAnimInPlaying = true;
			
			float posLerpFact = 0f;
			float rotLerpFact = 0f;
			Quaternion rot = m_armParts[idx].transform.localRotation;
			Vector3 pos = m_armParts[idx].transform.localPosition;
			
			// Parts are blended one at a time from the last index down to 0, and each is snapped
			// to its exact target once both factors reach 1.
			while (idx >= 0)
			{
				if (m_ikAnimInPlaying == false) yield break;
				m_armParts[idx].transform.localRotation = Quaternion.Slerp(rot, m_ikLocalRot[idx], rotLerpFact);
				m_armParts[idx].transform.localPosition = Vector3.Slerp(pos, m_ikLocalPos[idx], posLerpFact);
				
				UpdateNullObjects();
				if (rotLerpFact >= 1f && posLerpFact >= 1f)
				{
					m_armParts[idx].transform.localRotation = m_ikLocalRot[idx];
					m_armParts[idx].transform.localPosition = m_ikLocalPos[idx];
					idx--;
					rotLerpFact = 0f;
					posLerpFact = 0f;
					if (idx >= 0)
					{
						rot = m_armParts[idx].transform.localRotation;
						pos = m_armParts[idx].transform.localPosition;
					}
				}
				else
				{
					rotLerpFact += m_ikAnimRotateLerpFact;
					posLerpFact += m_ikAnimTranslateLerpFact;
				}
				
				yield return null;
			}
			
			if (m_ikAnimInPlaying == false) yield break;
			float previousDistance = float.MaxValue;
			
			Vector3 distanceFromGoal = m_realGoalPosition - m_doorNull.position;
			
			float lerpExtFactor = 0f;
			// Extends at half speed, 0.005 per frame, while the door null keeps approaching the
			// real goal; it stops on the first frame the distance grows or once the factor passes
			// 1.
			while (distanceFromGoal.sqrMagnitude <= previousDistance && lerpExtFactor <= 1f)
			{
				if (m_ikAnimInPlaying == false) yield break;
				SetArmExtended(ref lerpExtFactor, m_movingArmSlerpIncrement*0.5f);
				
				previousDistance = distanceFromGoal.sqrMagnitude;
				distanceFromGoal = m_realGoalPosition - m_doorNull.position;
				yield return null;
			}
			
			if (m_ikAnimInPlaying == false) yield break;
			// Unparented, the shadow planes keep their world placement while part 1 tilts.
			m_shadowPlane2.SetParent(null);
			m_shadowPlane3.SetParent(null);
			
			if (IK_GOAL == null) yield break;
			if (IK_GOAL == null) yield break;
			float verticalOffset = IK_GOAL.position.y - m_aligmentDoorObj.position.y;
			
			// The sign of the offset sets the tilt direction.
			float signOfVerticalOffset = Mathf.Sign(verticalOffset);
			
			Vector3 wheelStartScale = m_wheel.transform.localScale;
			
			float previousVerticalOffset = float.MaxValue;
			Vector3 verticalRot = m_armParts[1].localRotation.eulerAngles;
			// Tilts part 1 about x by 0.05 degrees per frame until the height gap stops shrinking.
			// The wheel support is stretched to 0.9 of the resulting height; for example, an arm
			// length of 10 at -5 degrees gives 10·tan 5° ≈ 0.875.
			while (Mathf.Abs(verticalOffset) < Mathf.Abs(previousVerticalOffset))
			{
				if (m_ikAnimInPlaying == false) yield break;
				verticalRot.x += -1f * signOfVerticalOffset * m_movingArmSlerpIncrement * 5f;
				
				m_armParts[1].localRotation = Quaternion.Euler(verticalRot);
				float height = m_armLength*Mathf.Tan(-verticalRot.x*Mathf.Deg2Rad);
				
				m_wheelSupport.localScale = wheelStartScale + (m_wheelSupport.up * height*0.9f);
				UpdateNullObjects();
				
				previousVerticalOffset = verticalOffset;
				verticalOffset = IK_GOAL.position.y - m_aligmentDoorObj.position.y;
				yield return null;
			}
			
			if (m_ikAnimInPlaying == false) yield break;
			m_movingArmState = MOVING_ARM_STATE.EXTENDED;
			
			rotLerpFact = 0f;
			Vector3 parentRight = IK_GOAL.parent.right;
			Vector3 startDoorForward = m_door.forward;
			
			// The sign of the right axis is chosen so its dot product with the current forward is
			// not negative, which keeps the door turn at 90 degrees or less.
			Vector3 finalRight = Vector3.Dot(m_door.forward, parentRight) >= 0 ? parentRight : -parentRight;
			while (rotLerpFact <= 1f)
			{
				if (m_ikAnimInPlaying == false) yield break;
				m_door.forward = Vector3.Slerp(startDoorForward, finalRight, rotLerpFact);
				
				rotLerpFact += m_ikAnimRotateLerpFact;
				yield return null;
			}
			
			// The flag is cleared before the callback, so the callback can start a new animation.
			m_ikAnimInPlaying = false;
			if (m_ikAnimFinished != null)
			{
				m_ikAnimFinished();
			}
		}
	}
	
	/// <summary>
	/// A factor of 0 gives scale one with the wheel at its null; a factor of 1 gives z 0.2 with the
	/// wheel 0.6 lower; 0.5 gives z 0.6 and a drop of 0.3. The factor is advanced by reference so
	/// callers can loop on it.
	/// </summary>
	void SetArmCompressed(ref float lerpFactor, float lerpIncrement)
	{
		Vector3 endScale = Vector3.one;
		endScale.z *= m_movingArmCompressedScale;
		m_movingArm.localScale = Vector3.Lerp(Vector3.one, endScale, lerpFactor);
		UpdateNullObjects();
			
		float deltaY = Mathf.Lerp(0f, m_factorForWheel, lerpFactor);
		m_wheel.position = m_wheelNull.position - (deltaY * Vector3.up);
		m_wheelSupport.position = m_wheelSupportNull.position - (deltaY * Vector3.up);
		
		lerpFactor += lerpIncrement;
	}
	
	/// <summary>
	/// Mirror of SetArmCompressed: a factor of 0 is the compressed pose and 1 is full length with
	/// no wheel drop.
	/// </summary>
	void SetArmExtended(ref float lerpFactor, float lerpIncrement)
	{
		Vector3 startScale = Vector3.one;
		startScale.z *= m_movingArmCompressedScale;
		m_movingArm.localScale = Vector3.Lerp(startScale, Vector3.one, lerpFactor);
		UpdateNullObjects();
		
		float deltaY = Mathf.Lerp(m_factorForWheel, 0f, lerpFactor);
		m_wheel.position = m_wheelNull.position - (deltaY * Vector3.up);
		m_wheelSupport.position = m_wheelSupportNull.position - (deltaY * Vector3.up);
		
		lerpFactor += lerpIncrement;
	}
	
	/// <summary>
	/// MOVING blocks other requests during the loop; the target state is stored when the loop ends.
	/// </summary>
	IEnumerator UpdateMovingArm (MOVING_ARM_STATE arm_state)
	{
		if (m_movingArmState != MOVING_ARM_STATE.MOVING)
		{
			MOVING_ARM_STATE finalArmState = m_movingArmState;
			m_movingArmState = MOVING_ARM_STATE.MOVING;
			float movingArmLerpFactor = 0f;
			while (movingArmLerpFactor <= 1f)
			{
				if (arm_state == MOVING_ARM_STATE.COMPRESSED)
				{
					finalArmState = MOVING_ARM_STATE.COMPRESSED;
					SetArmCompressed(ref movingArmLerpFactor, m_movingArmSlerpIncrement);
				}
				
				if (arm_state == MOVING_ARM_STATE.EXTENDED)
				{
					finalArmState = MOVING_ARM_STATE.EXTENDED;
					SetArmExtended(ref movingArmLerpFactor, m_movingArmSlerpIncrement);
				}
				yield return null;
			}
			m_movingArmState = finalArmState;
		}
		yield return null;
	}
	
	/// <summary>
	/// Each pass turns every part by the angle between its flattened directions to the door null
	/// and to the real goal. The cross product of two horizontal vectors is vertical, so the turn
	/// is about world up. The clamped dot product caps each turn at 90 degrees, and parallel
	/// directions give a zero cross product, so no turn. After each pass the poses with the
	/// smallest horizontal miss are saved. With zero iterations, the saved arrays keep what they
	/// already held.
	/// </summary>
	public void ComputeIk()
	{
		int count = m_maxNumberOfIteration;
		float closestPointOnArm = float.MaxValue;
		while (count > 0)
		{
			for (int i = 0; i < m_armParts.Length; i++)
			{
				Vector3 doorNullForw = (m_doorNull.position - m_armParts[i].position);
				doorNullForw.y = 0f;
				doorNullForw.Normalize();
				
				Vector3 ikGoalForw = (m_realGoalPosition - m_armParts[i].position);
				ikGoalForw.y = 0f;
				ikGoalForw.Normalize();
				
				float dot = Vector3.Dot(doorNullForw, ikGoalForw);
				dot = Mathf.Clamp01(dot);
				
				Vector3 cross = Vector3.Cross(doorNullForw, ikGoalForw);
				cross.Normalize();
				
				if (Mathf.Abs(cross.sqrMagnitude) - 0.05f > 0f)
				{
					m_armParts[i].Rotate(cross.normalized * Mathf.Acos(dot) * Mathf.Rad2Deg, Space.World);
				}	
				
				UpdateNullObjects();
			}
			
			Vector3 diffDistance = m_realGoalPosition - m_doorNull.position; diffDistance.y = 0f;
			
			if (diffDistance.magnitude < closestPointOnArm)
			{
				closestPointOnArm = diffDistance.magnitude;
				
				for (int i = 0; i < m_armParts.Length; i++)
				{
					m_ikLocalPos[i] = m_armParts[i].transform.localPosition;
					m_ikLocalRot[i] = m_armParts[i].transform.localRotation;
				}
			}
			
			--count;
		}
	}
	
	/// <summary>
	/// Clearing m_ikAnimInPlaying at the end makes a running IkAnim exit at its next check. The
	/// flag is cleared after the state override below, which reads it.
	/// </summary>
	public void Reset()
	{
		StopCoroutine(IkAnim());
		if (m_shadowPlane2 != null) m_shadowPlane2.SetParent(m_shadowPlane2Parent);
		if (m_shadowPlane3 != null) m_shadowPlane3.SetParent(m_shadowPlane3Parent);
		for (int i = 0; i < m_armParts.Length; i++)
		{
			m_armParts[i].transform.localPosition = m_startLocalPos[i];
			m_armParts[i].transform.localRotation = m_startLocalRot[i];
		}
		m_door.localRotation = Quaternion.identity;
		m_wheelSupport.localScale = Vector3.one;
		UpdateNullObjects();
		// During extension and tilt the state still reads COMPRESSED, so it is forced to EXTENDED
		// for the compressed pose to be applied.
		if (m_ikAnimInPlaying && m_movingArmState == MOVING_ARM_STATE.COMPRESSED) m_movingArmState = MOVING_ARM_STATE.EXTENDED;

		SetMovingArm(MOVING_ARM_STATE.COMPRESSED);
		
		m_ikAnimInPlaying = false;
	}
}
