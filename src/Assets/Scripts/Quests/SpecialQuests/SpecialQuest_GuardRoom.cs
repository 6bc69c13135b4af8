/*
 * Quest popup whose close button unlocks an achievement and then posts "closeQuest".
 */
using UnityEngine;

public class SpecialQuest_GuardRoom : Quest
{
    public tk2dUIItem closeBtn;
    
    // Use this for initialization
    void Start()
    {
        closeBtn.OnUp += close;
    }
    //---
    void close()
    {
        AchievementsManager.getI.achievementUnlocked("achievement_27");
        NotificationCenter.getI.postNotification("closeQuest", this);
    }
}
