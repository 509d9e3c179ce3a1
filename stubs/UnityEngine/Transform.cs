// Stand-in for Unity's Transform and RectTransform, written for this build; not Unity's code.
// World values are worked out from the parent chain (position, rotation, scale).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1,
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get { return parentTransform == null ? this : parentTransform.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			return position + rotation * Vector3.Scale(lossyScale, point);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (point - position);
			Vector3 scale = lossyScale;
			return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
		}

		static float Divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			if (newParent == parentTransform)
			{
				return;
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			Engine.ChangeHierarchy(gameObject, () => Link(newParent));
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
				localScale = new Vector3(Divide(scale.x, parentScale.x), Divide(scale.y, parentScale.y), Divide(scale.z, parentScale.z));
			}
		}

		internal void Link(Transform newParent)
		{
			if (parentTransform != null)
			{
				parentTransform.children.Remove(this);
			}
			parentTransform = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
			}
		}

		public Transform Find(string name)
		{
			Transform found = this;
			foreach (string part in name.Split('/'))
			{
				found = found.children.Find(c => c.name == part);
				if (found == null)
				{
					return null;
				}
			}
			return found;
		}

		public void SetSiblingIndex(int index)
		{
			if (parentTransform != null)
			{
				parentTransform.children.Remove(this);
				parentTransform.children.Insert(Math.Min(index, parentTransform.children.Count), this);
			}
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.Self ? rotation * translation : translation;
		}

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			Quaternion turn = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self)
			{
				localRotation = localRotation * turn;
			}
			else
			{
				rotation = turn * rotation;
			}
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position);
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 direction = worldPosition - position;
			if (direction != Vector3.zero)
			{
				rotation = Quaternion.LookRotation(direction);
			}
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100f, 100f);

		public Vector2 anchoredPosition
		{
			// With no anchors in this stub, this is just localPosition's x and y, unlike Unity,
			// where it is measured from the anchor reference point.
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Rect rect
		{
			// Always centred as if the pivot were at the middle, with size equal to sizeDelta. In
			// Unity the rect follows the pivot, and its size differs from sizeDelta when the
			// anchors are apart.
			get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); }
		}
	}
}
