/*
 * Moves quests through the states new, active and done. startNextQuest activates a new quest,
 * fixes its target floor and fills tempSms for the phone. Each game event completes the active
 * quests matching its target and gives their experience through ExperienceManager.
 */
using System;
using System.Collections;

public class QuestsManager
{
	private static QuestsManager mgr = new QuestsManager();
	public static QuestsManager getI
	{
		get
		{
			return mgr;
		}
	}

	//the sms of the quest last started: from, body
	public Hashtable tempSms;

	public void startNextQuest(int floorNum)
	{
		DbObject quest = DbManager.instance.getDataFromTable("quests", "state", "new");
		// With no quest left in state new nothing changes, and tempSms keeps the previous message.
		if (quest == null)
		{
			return;
		}
		quest.setDataValue("state", "active");
		// Example: started on floor 4 with floor_offset 2, the target is floor 6.
		quest.setDataValue("target_floor", floorNum + Convert.ToInt32(quest.getDataValue("floor_offset")));
		DbManager.instance.save(quest);

		// Filled before the post so that showQuestPhone listeners can read it.
		tempSms = new Hashtable();
		tempSms["from"] = LanguageManager.Instance.GetTextValue(quest.getDataValue("from"));
		tempSms["body"] = LanguageManager.Instance.GetTextValue(quest.getDataValue("body"));
		NotificationCenter.getI.postNotification("showQuestPhone", null);
	}

	public void heroComesToRoom(int floor, string room)
	{
		DbManager.instance.addEqualCriteria("target_room", room);
		DbManager.instance.addEqualCriteria("target_floor", floor.ToString());
		completeQuests("room");
	}

	public void interactiveObjectUsed(string objectName)
	{
		DbManager.instance.addEqualCriteria("target_object", objectName);
		completeQuests("object");
	}

	public void deadManUsed()
	{
		// No further criteria, so every active dead_man quest is completed.
		completeQuests("dead_man");
	}

	//completes the active quests of that target (criteria added by the caller): done, and their experience given
	private void completeQuests(string targetType)
	{
		DbManager.instance.addEqualCriteria("state", "active");
		DbManager.instance.addEqualCriteria("target_type", targetType);
		foreach (DbObject quest in DbManager.instance.fetch("quests"))
		{
			quest.setDataValue("state", "done");
			DbManager.instance.save(quest);
			// The experience may raise the level and post newExperienceLevel inside this loop.
			ExperienceManager.getI.addExperience(Convert.ToInt32(quest.getDataValue("experience")));
		}
	}
}
