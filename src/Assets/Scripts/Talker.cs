/*
 * Prepares a speech line for this object and posts UI notifications to show or hide it. Each
 * notification carries this Talker, whose fields hold the text, duration, position and sound flag.
 */
using UnityEngine;
using System;

public class Talker : MonoBehaviour 
{
    [HideInInspector] public string    currentText  = null;
	[HideInInspector] public float     showTime     = 0;
    public Vector2 specialPosition;
    [HideInInspector]public bool         isSoundOn    = true;
	public bool        toFollow     = true;
	
	public void talk(string talkText_in, float time_in = 4f, bool toAddStandertPrefix = true, float specX = -1, float specY = -1){
		currentText = talkText_in;
        specialPosition = new Vector2(specX, specY);

        // "DIE!!!" and "hurt" become one of three random keys, or an empty string, which ends the
        // call with nothing shown.
        if(currentText == "DIE!!!")
        {
            currentText = randomHitWords();
        }
        if(currentText == "hurt")
        {
            currentText = randomHurtWords();
        }

        if(currentText==String.Empty) return;

        // With the prefix the text is a localization key, e.g. "hit_text_2" is looked up as "Talk:
        // hit_text_2".
        if(toAddStandertPrefix)
            currentText = LanguageManager.Instance.GetTextValue("Talk: "+currentText);
		isSoundOn = talkText_in != "DIE!!!" && talkText_in != "hurt" && talkText_in != "EMPTY_PHRASE";
		showTime = time_in;

        NotificationCenter.getI.postNotification("uiTalkingTextShow", this);
	}

    string randomHitWords()
    {
        System.Random rand = new System.Random();
        // Values 61 to 99 out of 0 to 99 return empty, so about 39% of calls say nothing.
        if(rand.Next(100) > 60) return string.Empty;
        int r = rand.Next(3);
        string[] words = {"hit_text_1","hit_text_2","hit_text_3"};
        return words[r];
    }
	string randomHurtWords()
    {
        System.Random rand = new System.Random();
        if(rand.Next(100) > 60) return string.Empty;
        int r = rand.Next(3);
        string[] words = {"hurt_text_1","hurt_text_2","hurt_text_3"};
        return words[r];
    }

    public void stop()
    {
        NotificationCenter.getI.postNotification("uiTalkingTextHide", this);
    }
}
