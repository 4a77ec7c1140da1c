// A stand-in for Unity's engine, written from what this project calls: transforms with parents, and UI rects.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		Vector3 ownPosition = Vector3.zero;
		Quaternion ownRotation = Quaternion.identity;
		Vector3 ownScale = new Vector3(1, 1, 1);
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public new Transform transform { get { return this; } }
		public Vector3 localPosition { get { return ownPosition; } set { ownPosition = value; } }
		public Quaternion localRotation { get { return ownRotation; } set { ownRotation = value; } }
		public Vector3 localScale { get { return ownScale; } set { ownScale = value; } }
		public Vector3 localEulerAngles { get { return ownRotation.eulerAngles; } set { ownRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentTransform == null ? ownPosition : parentTransform.TransformPoint(ownPosition); }
			set { ownPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? ownRotation : parentTransform.rotation * ownRotation; }
			set { ownRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		internal Vector3 lossyScale
		{
			// Parent rotation is not taken into account, so under a rotated, unevenly scaled
			// parent this differs from Unity's lossyScale.
			get { return parentTransform == null ? ownScale : Vector3.Scale(parentTransform.lossyScale, ownScale); }
		}

		// Keeps the world position and rotation, as Unity's setter does
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				bool wasActive = gameObject.activeInHierarchy;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = worldPosition;
				rotation = worldRotation;
				if (wasActive != gameObject.activeInHierarchy) Engine.Activate(gameObject, !wasActive);
			}
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		// About the local axis
		public void Rotate(Vector3 axis, float angle)
		{
			ownRotation = ownRotation * Quaternion.AngleAxis(angle, axis);
		}

		internal Vector3 TransformPoint(Vector3 point)
		{
			return position + rotation * Vector3.Scale(lossyScale, point);
		}

		internal Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (point - position);
			Vector3 scale = lossyScale;
			return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 offsetMin = Vector2.zero;
		public Vector2 offsetMax = Vector2.zero;

		public Rect rect
		{
			get
			{
				// Size comes only from offsetMax minus offsetMin, and anchors and the parent's
				// size are ignored, unlike Unity, which stretches the rect between anchors placed
				// inside the parent.
				Vector2 size = offsetMax - offsetMin;
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public Vector2 size { get { return new Vector2(width, height); } }
	}
}
