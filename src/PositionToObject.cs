/*
 * Places this object at a target plus offset. OnEnable uses the tagged object only when OBJ is
 * unset, and Start uses OBJ when it is set. Both are also available from the context menu.
 */
using UnityEngine;

public class PositionToObject : MonoBehaviour {
	public Transform OBJ;
	public string TAG;
	public Vector2 offset;

	void Awake () {
		
	}

	void OnEnable() {
		Position ();
	}

	void Start () {
		PositionObj ();
	}

	[ContextMenu("PositionTAG")]
	public void Position () {
		if (OBJ == null) {
			GameObject taggedObject = GameObject.FindWithTag (TAG);
			if (taggedObject != null) {
				this.transform.position = taggedObject.transform.position + (Vector3)offset;
			}
		}
	}

	[ContextMenu("PositionOBJ")]
	public void PositionObj () {
		if (OBJ != null) {
			this.transform.position = OBJ.position + (Vector3)offset;
		}
	}
}
