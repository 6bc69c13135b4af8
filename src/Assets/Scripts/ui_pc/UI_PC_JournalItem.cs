/*
 * A journal list entry: it shows its translated title and a new marker taken from the record's
 * is_new. On press it clears and saves that flag before raising onDown_evnt.
 */
using UnityEngine;
using System.Xml;

public class UI_PC_JournalItem : MonoBehaviour {
	public event System.Action<UI_PC_JournalItem> onDown_evnt;

	public XmlNode config;
	public GameObject newInfo;

	DbObject record;

	public void configurate(DbObject record_in, XmlNode config_in) {
		record = record_in;
		config = config_in;
		newInfo = transform.FindChild("new").gameObject;
		newInfo.SetActive(record.getDataValue("is_new") == "True");

		tk2dTextMesh title = transform.FindChild("title_txt").GetComponent<tk2dTextMesh>();
		// The title attribute is a language key, not the text itself.
		title.text = LanguageManager.Instance.GetTextValue(config.Attributes["title"].Value);
		title.Commit();

		GetComponent<tk2dUIItem>().OnDown += onDown;
	}

	void onDown() {
		record.setDataValue("is_new", "False");
		DbManager.instance.save(record);
		if (onDown_evnt != null) {
			onDown_evnt(this);
		}
	}
}
