/*
 * Shows a quest popup centred on the camera's middle_center anchor, in two stages. Tapping the
 * standing figure plays a sound, unlocks an achievement, swaps in the fallen figure and hides the
 * close button. Tapping the fallen figure posts "questCompleted" and "closeQuest", and one second
 * later calls QuestsManager's deadManUsed. randomLoot picks one of five loot ids and replaces the
 * storyline entry with the journal's next item.
 */
using UnityEngine;

public class SpecialQuest_DeadMan : Quest
{
    public tk2dUIItem upMan;
    public tk2dUIItem downMan;
    public tk2dUIItem closeBtn;
    // Use this for initialization
    void Start()
    {
        transform.position = tk2dCamera.inst.transform.FindChild("middle_center").position;
        // Z is set to -15 after centring. correctUI then re-centres x and y and keeps that z.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -15f);
        closeBtn.OnUp += close;
        upMan.OnUp += fallMan;
        correctUI();
    }
    //--
    void correctUI()
    {
        Vector3 center = tk2dCamera.inst.transform.FindChild("middle_center").position;
        transform.position = new Vector3(center.x, center.y, transform.position.z);
    }

    //---
    void close()
    {
        NotificationCenter.getI.postNotification("closeQuest", this);
    }
    //---
    void fallMan()
    {
        GetComponent<EventSounds>().ReceiveEvent("dead_man_falls");
        // Each button's handler is removed as soon as it fires, so the fall and the completion
        // each run once.
        upMan.OnUp -= fallMan;
        upMan.gameObject.SetActive(false);
        closeBtn.OnUp -= close;
        closeBtn.gameObject.SetActive(false);
        downMan.gameObject.SetActive(true);
        downMan.OnUp += completeQuest;
        AchievementsManager.getI.achievementUnlocked("achievement_28");
    }

    //---
    void completeQuest()
    {
        downMan.OnUp -= completeQuest;
        NotificationCenter.getI.postNotification("questCompleted", this);
        NotificationCenter.getI.postNotification("closeQuest", this);
        Invoke("sendToQuestManager", 1f);
    }
    //--
    void sendToQuestManager()
    {
        QuestsManager.getI.deadManUsed();
    }

    public string randomLoot()
    {
        string[] loot = { "chocolate", "door_locker_2_item", "any_storyline", "knuckles", "coin" };
        System.Random rnd = new System.Random();
        string result = loot[rnd.Next(0, loot.Length)];
        if (result == "any_storyline")
        {
            result = JournalManager.getI.getNextJournalItem();
        }
        return result;
    }
}
