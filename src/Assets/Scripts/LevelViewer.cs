using UnityEngine;

public class LevelViewer : MonoBehaviour {
	public float levelX;

	float lastMouseY;
	bool isPressed;

	void Awake() {
		levelX = transform.position.x;
		gameObject.collider.enabled = false;
	}

	void Update() {
		if (Input.GetMouseButtonDown(0)) {
			isPressed = true;
			lastMouseY = Input.mousePosition.y;
		}

		if (isPressed && Mathf.Abs(Input.mousePosition.y - lastMouseY) > 10)
			gameObject.collider.enabled = true;//dragged: a release is not a click on the rooms

		if (gameObject.collider.enabled && isPressed) {
			transform.position += new Vector3(0, Input.mousePosition.y - lastMouseY, 0);
			lastMouseY = Input.mousePosition.y;
		}

		if (Input.GetMouseButtonUp(0)) {
			isPressed = false;
			Invoke("dragIsOver", 0.1f);
		}

		transform.position = new Vector3(levelX, transform.position.y, transform.position.z);
	}

	void dragIsOver() {
		gameObject.collider.enabled = false;
	}
}
