/*
 * Offers sleep at the current bed level and shows the food cost and health gain from that bed's
 * sleep row. On yes it posts the sleep screen, then two seconds later trades food for health,
 * hides itself and posts the wake notices.
 */
using UnityEngine;

public class UI_PC_SleepMenu : MonoBehaviour {//put on Modal/SleepMenu
	const float SLEEP_TIME = 2f;

	void Awake() {
		transform.FindChild("yes").GetComponent<tk2dUIItem>().OnClick += sleep;
		transform.FindChild("no").GetComponent<tk2dUIItem>().OnClick += close;
	}

	void OnEnable() {
		tk2dTextMesh infoTxt = transform.FindChild("info_txt").GetComponent<tk2dTextMesh>();
		infoTxt.text = LanguageManager.Instance.GetTextValue("Hunger") + ": -" + sleepData.getDataValue("food") + "  " + LanguageManager.Instance.GetTextValue("Health") + ": +" + sleepData.getDataValue("health");
		infoTxt.Commit();
	}

	DbObject sleepData {
		get {
			// The bed level is read from the first home_progress row on each access.
			string bedLevel = (DbManager.instance.fetch("home_progress")[0] as DbObject).getDataValue("bed");
			return DbManager.instance.getDataFromTable("sleep", "bed", bedLevel);
		}
	}

	void sleep() {
		NotificationCenter.getI.postNotification("uiShowSleepScreen", this);
		Invoke("wake", SLEEP_TIME);
	}

	void wake() {
		CharacterData model = Character.getInstance().model;
		float foodCost = float.Parse(sleepData.getDataValue("food"));
		float healthGain = float.Parse(sleepData.getDataValue("health"));
		// Food short of the cost buys a share of the gain: with cost 30, gain 20 and 15 food,
		// sleep spends 15 and heals 10.
		float food = Mathf.Min(foodCost, model.food);
		model.food -= food;
		model.health += food * healthGain / foodCost;

		gameObject.SetActive(false);
		NotificationCenter.getI.postNotification("uiHideSleepScreen", this);
		NotificationCenter.getI.postNotification("updateCharacterStats", this);
	}

	void close() {
		NotificationCenter.getI.postNotification("uiHideSleepingManager", this);
	}
}
