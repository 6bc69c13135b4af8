/*
 * Lists the character's journal entries as rows under itemsContainer, each matched to its node in
 * the journal_items_config XML, and opens the shared showcase when a row is clicked. The XML and
 * the row prefab are loaded on the first enable only. Every enable clears and rebuilds the rows,
 * then updates the scroll length and the count-of-52 title. It unlocks an achievement when exactly
 * 52 entries are present.
 */
using UnityEngine;
using System.Xml;

public class UI_PC_Journal : MonoBehaviour
{
	public GameObject emptyText;
	public Transform itemsContainer;
	public tk2dTextMesh titleText;
	public UI_PC_JournalShowcase journalShowcase;
	public GameObject list;
	XmlNodeList itemsXMLList;
	Object journalItemPrefab;
	[HideInInspector]
	public XmlNode itemForShowConfig = null;
	int numOfJournalItems;
	/// <summary>
	/// Keeps the child nodes of the first items element; a missing asset or element makes this
	/// throw.
	/// </summary>
	private void loadConfigXML()
	{
		TextAsset ta = Resources.Load<TextAsset>("journal_items_config");
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(ta.text);
		itemsXMLList = doc.SelectSingleNode("//items").ChildNodes;
	}

	void OnEnable()
	{
		if (journalItemPrefab == null)
		{
			journalItemPrefab = Resources.Load("UI/ui_pc_journalItem");
		}
		
		if (itemsXMLList == null)
		{
			loadConfigXML();
		}
		journalShowcase.gameObject.SetActive(false);
		layoutItems();
	}
	void layoutItems()
	{
		clear();
		var items = Character.getInstance().model.getJournalItems();

		numOfJournalItems = items.Count;
		for(int i=0; i<numOfJournalItems; i++)
		{
			var item = items[i] as DbObject;
			
			GameObject journalItemGO = Instantiate(journalItemPrefab) as GameObject;
			journalItemGO.transform.parent = itemsContainer;
			// Rows step 100 units down from y -60, so the third row sits at -260.
			journalItemGO.transform.localPosition = new Vector3(0, -60 - (i*100), 0);
			
			UI_PC_JournalItem uiJournalItem = journalItemGO.GetComponent<UI_PC_JournalItem>();
			uiJournalItem.configurate(item, findItemWithName(item.getDataValue("identity")));
			
			uiJournalItem.onDown_evnt += onJournalItemClick;
		}
		
		emptyText.gameObject.SetActive( (numOfJournalItems == 0) );
		
		correctScrollableArea();
		if(numOfJournalItems == 52){
            AchievementsManager.getI.achievementUnlocked("achievement_4");
		}
		titleText.text = numOfJournalItems + "/52";
		titleText.Commit();
	}
	
	/// <summary>
	/// Linear search by the name attribute that returns null when no node matches.
	/// </summary>
	XmlNode findItemWithName(string name_in)
	{
		XmlNode result = null;

		for(int i=0; i<itemsXMLList.Count; i++)
		{
			XmlNode item = itemsXMLList[i];
			if(item.Attributes["name"].Value == name_in)
			{
				result = item;
				break;
			}
		}

		return result;
	}
	
	/// <summary>
	/// Scroll length grows 101 units per row past five: 8 entries give 303, and 5 or fewer give 0.
	/// </summary>
	void correctScrollableArea()
	{
		Debug.Log("correct scrollable area");

		tk2dUIScrollableArea scrollableArea = transform.FindChild("list").FindChild("ScrollableArea").GetComponent<tk2dUIScrollableArea>();

		float contentLength = 0;

		if (numOfJournalItems > 4)
		{
			contentLength = ((float)numOfJournalItems - 5f) * 101f;		
		}
		
		scrollableArea.ContentLength = contentLength;
	}
	
	void clear()
	{
		removeAllJournalItems();
	}
	
	/// <summary>
	/// Destroy is deferred to the end of the frame, so childCount and the child indices stay fixed
	/// during the loop.
	/// </summary>
	void removeAllJournalItems()
	{
		for(int i=0; i<itemsContainer.childCount; i++)
		{
			itemsContainer.GetChild(i).GetComponent<UI_PC_JournalItem>().onDown_evnt -= onJournalItemClick;
			Destroy(itemsContainer.GetChild(i).gameObject);
		}
	}
	
	/// <summary>
	/// The close handler is added on each click and removed on close or on disable, so one
	/// subscription is left at most.
	/// </summary>
	void onJournalItemClick(UI_PC_JournalItem journalItem_in)
	{
		journalItem_in.newInfo.SetActive(false);

		itemForShowConfig = journalItem_in.config; 
		
		journalShowcase.isShowByJournal = true;
		journalShowcase.gameObject.SetActive(true);
		journalShowcase.onClose_evnt += onShowcaseClosed;
	}
	
	void onShowcaseClosed(UI_PC_JournalShowcase jshow)
	{
		journalShowcase.onClose_evnt -= onShowcaseClosed;
		journalShowcase.gameObject.SetActive(false);
	}
	
	void OnDisable()
	{
		journalShowcase.onClose_evnt -= onShowcaseClosed;
	}
}
