/*
 * A button toggling gameplay speed between x1 and x2: it writes the scale to EnemiesManager,
 * labels itself and posts gameplaySpeedChanged.
 */
using UnityEngine;

public class UI_PC_SpeedSwitcher : MonoBehaviour {
	public int currentGameplaySpeedScale = 1;

	public void Initialize() {
		GetComponent<tk2dUIItem>().OnClick -= switchSpeed;
		GetComponent<tk2dUIItem>().OnClick += switchSpeed;
		setSpeed((int)EnemiesManager.getI.currentGameplaySpeed);
	}

	void switchSpeed() {
		// Any scale other than 1 goes back to 1.
		setSpeed(currentGameplaySpeedScale == 1 ? 2 : 1);
	}

	void setSpeed(int scale_in) {
		currentGameplaySpeedScale = scale_in;
		EnemiesManager.getI.currentGameplaySpeed = scale_in;

		tk2dTextMesh text = transform.FindChild("text").GetComponent<tk2dTextMesh>();
		text.text = "x" + scale_in;
		text.Commit();

		NotificationCenter.getI.postNotification("gameplaySpeedChanged", this);
	}
}
