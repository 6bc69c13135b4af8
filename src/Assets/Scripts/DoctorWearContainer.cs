/*
 * One-shot locker: the first active click swaps the character skin to med, shows the used sprite,
 * disables the click zone and sets the doctor_wear_taked PlayerPrefs flag.
 */
using UnityEngine;

public class DoctorWearContainer : BaseInteractiveComponent {

	public override void action() {
		Debug.Log(isActive);
		if (!isActive)
			return;

		isActive = false;

		Character.getInstance().animationGraphix.changeSkin("med");
		GetComponent<tk2dSprite>().SetSprite("storage_locker_used");
		GetComponent<UI_PC_ClickZone>().isActive = false;

		PlayerPrefs.SetString("doctor_wear_taked", "True");
	}
}
