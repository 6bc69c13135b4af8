/*
 * Pops up an item's name at the bag of UI/CharacterInfo for two seconds, a new instance per call,
 * made from a prefab loaded once.
 */
using UnityEngine;

public class UI_PC_LootItemNamePopup : MonoBehaviour {
	const float SHOW_TIME = 2f;

	static Object popupPrefab;

	public static void add(string itemName) {
		if (popupPrefab == null) {
			popupPrefab = Resources.Load("UI/ui_pc_loot_item_name_popup");
		}
		GameObject popup = Instantiate(popupPrefab) as GameObject;
		Transform characterInfo = GameObject.Find("UI").transform.FindChild("CharacterInfo");
		popup.transform.parent = characterInfo;
		popup.transform.position = characterInfo.FindChild("Bag").position;

		tk2dTextMesh nameTxt = popup.transform.FindChild("name_txt").GetComponent<tk2dTextMesh>();
		nameTxt.text = itemName;
		nameTxt.Commit();

		// Unity's delayed Destroy removes the popup after SHOW_TIME seconds.
		Destroy(popup, SHOW_TIME);
	}
}
