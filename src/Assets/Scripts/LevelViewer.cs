using UnityEngine;

public class LevelViewer : MonoBehaviour {
	public float levelX;

	float pressY;

	void Awake() {
		levelX = transform.position.x;
		gameObject.collider.enabled = false;
	}

	void Update() {
		if (Input.GetMouseButtonDown(0))
			pressY = Input.mousePosition.y;
		gameObject.collider.enabled = Input.GetMouseButton(0) && Mathf.Abs(Input.mousePosition.y - pressY) > 10;//dragged: a release is not a click on the rooms
		transform.position = new Vector3(levelX, transform.position.y, transform.position.z);
	}
}
