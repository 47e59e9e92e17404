// Stand-in for UnityEngine.Transform: the hierarchy (parent, children, Find) and plain local/world
// position, rotation and scale; nothing is drawn.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 localPositionValue;
		internal Quaternion localRotationValue = Quaternion.identity;
		internal Vector3 localScaleValue = Vector3.one;

		internal Transform()
		{
		}

		// ---- hierarchy ----

		public Transform parent
		{
			get { return parentValue; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (!worldPositionStays)
			{
				SetParentRaw(p);
				return;
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			SetParentRaw(p);
			position = pos;
			rotation = rot;
			Vector3 ps = p is null ? Vector3.one : p.lossyScale;
			localScaleValue = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
		}

		static float Div(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		// re-parents keeping the local values; sends OnEnable/OnDisable where the active state changes
		internal void SetParentRaw(Transform p)
		{
			if (p == parentValue)
				return;
			for (Transform t = p; t is not null; t = t.parentValue)
				if (t == this)
				{
					Debug.LogError("Cannot make a transform a child of itself");
					return;
				}
			List<KeyValuePair<GameObject, bool>> before = Engine.ActiveSnapshot(gameObject);
			if (parentValue is not null)
				parentValue.children.Remove(this);
			parentValue = p;
			if (p is not null)
				p.children.Add(this);
			Engine.ApplyActivation(before);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentValue is not null)
					t = t.parentValue;
				return t;
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			// An index out of range throws the list's ArgumentOutOfRangeException, where Unity
			// throws a UnityException.
			return children[index];
		}

		// a child by name, or by a path "a/b" below this one (inactive ones too)
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.gameObject.name == part)
					{
						next = c;
						break;
					}
				if (next is null)
					return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string n)
		{
			return Find(n);
		}

		public IEnumerator GetEnumerator()
		{
			// The loop runs over a copy of the children, so a child added or moved away during a
			// foreach is not seen, unlike Unity's enumerator, which reads the live children by
			// index.
			return new List<Transform>(children).GetEnumerator();
		}

		// this transform and all below it, depth first
		internal IEnumerable<Transform> Subtree()
		{
			yield return this;
			foreach (Transform c in children.ToArray())
				foreach (Transform t in c.Subtree())
					yield return t;
		}

		// ---- placement ----

		public Vector3 localPosition
		{
			get { return localPositionValue; }
			set { localPositionValue = value; }
		}

		public Quaternion localRotation
		{
			get { return localRotationValue; }
			set { localRotationValue = value; }
		}

		public Vector3 localScale
		{
			get { return localScaleValue; }
			set { localScaleValue = value; }
		}

		public Vector3 position
		{
			get { return parentValue is null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
			set { localPositionValue = parentValue is null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentValue is null ? localRotationValue : parentValue.rotation * localRotationValue; }
			set { localRotationValue = parentValue is null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return parentValue is null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue); }
		}

		// rotations and moves are in the object's own (local) space, as Unity's default Space.Self
		public void Rotate(Vector3 eulers)
		{
			localRotationValue = localRotationValue * Quaternion.Euler(eulers);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void Translate(Vector3 translation)
		{
			position = position + rotation * translation;
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, p);
			return parentValue is null ? local : parentValue.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = parentValue is null ? p : parentValue.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotationValue) * (inParent - localPositionValue);
			return new Vector3(Div(v.x, localScaleValue.x), Div(v.y, localScaleValue.y), Div(v.z, localScaleValue.z));
		}
	}
}
