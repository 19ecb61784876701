// Stand-in for Unity's UnityEngine.Transform and UnityEngine.RectTransform (engine module): parent and
// children, local and world position/rotation/scale, lookup by path. RectTransform keeps its layout
// values (anchors, pivot, size) and derives its rect from them; no layout pass is run. A placeholder
// (see Placeholders) answers Find and GetChild with a new placeholder child.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		Vector3 m_localPosition = new Vector3(0f, 0f, 0f);
		Quaternion m_localRotation = Quaternion.identity;
		Vector3 m_localScale = new Vector3(1f, 1f, 1f);

		internal Transform() { }

		internal virtual void CopyLocalFrom(Transform other)
		{
			m_localPosition = other.m_localPosition;
			m_localRotation = other.m_localRotation;
			m_localScale = other.m_localScale;
		}

		// ---- hierarchy ----

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_parent) return;
			if (p != null && p.IsChildOf(this))
			{
				Debug.LogError("SetParent: a transform cannot become a child of its own child.");
				return;
			}
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
			SetParentRaw(p);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = m_parent != null ? m_parent.lossyScale : Vector3.one;
				m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			m_gameObject.RefreshActivation();
		}

		// Changes the parent without keeping world values and without running the life cycle.
		internal void SetParentRaw(Transform p)
		{
			UnityEngine.SceneManagement.SceneData scene = root.m_gameObject.m_scene;
			if (m_parent != null) m_parent.m_children.Remove(this);
			else UnityEngine.SceneManagement.SceneManager.RemoveRoot(m_gameObject);
			m_parent = p;
			if (p != null) p.m_children.Add(this);
			else UnityEngine.SceneManagement.SceneManager.AddRoot(m_gameObject, scene);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_parent != null) t = t.m_parent;
				return t;
			}
		}

		public int childCount { get { return m_children.Count; } }

		public Transform GetChild(int index)
		{
			while (m_gameObject.m_placeholder && index >= m_children.Count && index >= 0) Placeholders.NewChild("New Game Object", this);
			// Unity throws a UnityException with this message. Here it is an
			// ArgumentOutOfRangeException, so code catching the Unity type will not catch it.
			if (index < 0 || index >= m_children.Count) throw new ArgumentOutOfRangeException("index", "Transform child out of bounds");
			return m_children[index];
		}

		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t.m_parent) if (t == p) return true;
			return false;
		}

		public void DetachChildren()
		{
			foreach (Transform c in m_children.ToArray()) c.SetParent(null, true);
		}

		public Transform Find(string n)
		{
			if (n == null) return null;
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				t = t.FindChild(part) ?? (t.m_gameObject.m_placeholder ? Placeholders.NewChild(part, t).transform : null);
				if (t == null) return null;
			}
			return t;
		}

		internal Transform FindChild(string n)
		{
			foreach (Transform c in m_children) if (!c.m_destroyed && c.m_gameObject.name == n) return c;
			return null;
		}

		List<Transform> Siblings
		{
			get { return m_parent != null ? m_parent.m_children : UnityEngine.SceneManagement.SceneManager.RootTransforms(this); }
		}

		public int GetSiblingIndex() { List<Transform> s = Siblings; return s == null ? 0 : s.IndexOf(this); }

		public void SetSiblingIndex(int index)
		{
			if (m_parent == null) { UnityEngine.SceneManagement.SceneManager.SetRootIndex(m_gameObject, index); return; }
			List<Transform> s = m_parent.m_children;
			s.Remove(this);
			if (index < 0) index = 0;
			if (index > s.Count) index = s.Count;
			s.Insert(index, this);
		}

		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		// ---- local values ----

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		public Vector3 localEulerAngles
		{
			get { return m_localRotation.eulerAngles; }
			set { m_localRotation = Quaternion.Euler(value); }
		}

		// ---- world values ----

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			// Scales are multiplied axis by axis, and rotation is ignored. Unity derives
			// lossyScale from the full world matrix, so the two differ under a rotated parent with
			// unequal scale. SetParent's kept scale has the same limit.
			get { return m_parent == null ? m_localScale : Mul(m_parent.lossyScale, m_localScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		// ---- conversions ----

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_localPosition + m_localRotation * Mul(m_localScale, p);
			return m_parent == null ? v : m_parent.TransformPoint(v);
		}

		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = m_parent == null ? p : m_parent.InverseTransformPoint(p);
			v = Quaternion.Inverse(m_localRotation) * (v - m_localPosition);
			return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
		}

		public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public Vector3 TransformVector(Vector3 v) { return TransformPoint(v) - TransformPoint(Vector3.zero); }
		public Vector3 InverseTransformVector(Vector3 v) { return InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero); }

		// ---- movement ----

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

		public void Translate(Vector3 translation, Space relativeTo)
		{
			if (relativeTo == Space.World) position = position + translation;
			else position = position + TransformDirection(translation);
		}

		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) m_localRotation = m_localRotation * q;
			else rotation = q * rotation;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }
		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }

		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			if (relativeTo == Space.Self) m_localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target) { if (target != null) LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { if (target != null) LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude < 1e-12f) return;
			rotation = Quaternion.LookRotation(dir, worldUp);
		}

		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
	}

	public sealed class RectTransform : Transform
	{
		Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
		Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
		Vector2 m_pivot = new Vector2(0.5f, 0.5f);
		Vector2 m_sizeDelta = new Vector2(100f, 100f);

		public RectTransform() { }

		internal override void CopyLocalFrom(Transform other)
		{
			base.CopyLocalFrom(other);
			RectTransform r = other as RectTransform;
			if (r == null) return;
			m_anchorMin = r.m_anchorMin; m_anchorMax = r.m_anchorMax; m_pivot = r.m_pivot; m_sizeDelta = r.m_sizeDelta;
		}

		public Vector2 anchorMin { get { return m_anchorMin; } set { m_anchorMin = value; } }
		public Vector2 anchorMax { get { return m_anchorMax; } set { m_anchorMax = value; } }
		public Vector2 pivot { get { return m_pivot; } set { m_pivot = value; } }
		public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; } }

		// The anchored position is kept as the local position's x and y (anchors are not laid out).
		public Vector2 anchoredPosition
		{
			get { Vector3 p = localPosition; return new Vector2(p.x, p.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		Vector2 Size
		{
			get
			{
				RectTransform p = parent as RectTransform;
				Vector2 ps = p != null ? p.Size : new Vector2(0f, 0f);
				return new Vector2(m_sizeDelta.x + (m_anchorMax.x - m_anchorMin.x) * ps.x,
					m_sizeDelta.y + (m_anchorMax.y - m_anchorMin.y) * ps.y);
			}
		}

		public Rect rect
		{
			get
			{
				Vector2 s = Size;
				return new Rect(-m_pivot.x * s.x, -m_pivot.y * s.y, s.x, s.y);
			}
		}

		public void GetLocalCorners(Vector3[] corners)
		{
			if (corners == null || corners.Length < 4) { Debug.LogError("GetLocalCorners needs an array of 4 elements."); return; }
			Rect r = rect;
			corners[0] = new Vector3(r.x, r.y, 0f);
			corners[1] = new Vector3(r.x, r.y + r.height, 0f);
			corners[2] = new Vector3(r.x + r.width, r.y + r.height, 0f);
			corners[3] = new Vector3(r.x + r.width, r.y, 0f);
		}

		public void GetWorldCorners(Vector3[] corners)
		{
			GetLocalCorners(corners);
			if (corners == null || corners.Length < 4) return;
			for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
		}
	}
}
