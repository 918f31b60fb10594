// Stand-in for NGUI's UIDraggableCamera and UIDragCamera: the drag scale and the camera link only; nothing drags here.
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
	public Vector2 scale = Vector2.one;
}

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera { get; set; }
}
