/*
 * Locks achievements for the demo and loads the demo-end scene when the character enters a room on
 * a floor numbered 80 or lower.
 */
using UnityEngine;

public class DemoLocker : MonoBehaviour {
	// Use this for initialization
	void Start () {
		AchievementsManager.getI.lockByDemo = true;
		NotificationCenter.getI.addCallback ("characterComesToRoom", heroComesToRoom);
	}
	
	
	void heroComesToRoom(object sender_in){
		// Substring(6) skips "floor_", so floor_80 gives 80, which is not above 80 and so loads
		// the end scene.
		if(Character.getInstance().model.floor_name == "Home" || System.Convert.ToInt32(Character.getInstance().model.floor_name.Substring(6)) > 80) return;
		Application.LoadLevel ("Demo End");

	}
}
