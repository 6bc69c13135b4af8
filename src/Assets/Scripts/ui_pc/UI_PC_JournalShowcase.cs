/*
 * Shows a journal entry's translated title and text each time it is enabled. The entry comes
 * either from the inventory journal's chosen item or, by nameContent, from the
 * journal_items_config asset. Closing raises onClose_evnt and, when not opened from the journal,
 * posts a notice to close the view.
 */
using UnityEngine;
using System.Xml;

public class UI_PC_JournalShowcase : MonoBehaviour {
	public event System.Action<UI_PC_JournalShowcase> onClose_evnt;

	public string nameContent;
	public bool isShowByJournal;
	public bool toOpenInventoryOnClose;

	void Awake() {
		transform.FindChild("close").GetComponent<tk2dUIItem>().OnClick += close;
	}

	void OnEnable() {
		XmlNode config;
		if (isShowByJournal) {
			config = GameObject.Find("UI").transform.FindChild("Modal").FindChild("Inventory").GetComponent<UI_InventoryMain>().journal.itemForShowConfig;
		} else {
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(Resources.Load<TextAsset>("journal_items_config").text);
			// The first item whose name attribute equals nameContent; both attributes read below
			// are language keys.
			config = doc.SelectSingleNode("//items/item[@name='" + nameContent + "']");
		}
		setText("title_txt", config.Attributes["title"].Value);
		setText("content_txt", config.Attributes["text"].Value);
	}

	void setText(string childName, string key) {
		tk2dTextMesh textMesh = transform.FindChild(childName).GetComponent<tk2dTextMesh>();
		textMesh.text = LanguageManager.Instance.GetTextValue(key);
		textMesh.Commit();
	}

	void close() {
		if (onClose_evnt != null) {
			onClose_evnt(this);
		}
		if (!isShowByJournal) {
			// uiHideJournalShowcase reopens the inventory; hideSystemMenu only closes the current menu
			NotificationCenter.getI.postNotification(toOpenInventoryOnClose ? "uiHideJournalShowcase" : "hideSystemMenu", this);
		}
		// Reset so the next showing closes to hideSystemMenu unless a caller sets it again.
		toOpenInventoryOnClose = false;
	}
}
