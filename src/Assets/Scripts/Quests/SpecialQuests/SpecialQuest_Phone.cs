/*
 * Shows an incoming SMS on a phone overlay. showSms fills in the sender and body from the
 * hashtable, shows the new-message notice and starts vibration, which Update repeats every frame
 * for one second. Tapping the notice opens the full message, and its close button or Escape posts
 * "closeQuestPhone". Each message also increments a stored sms_count value.
 */
using UnityEngine;
using System.Collections;

public class SpecialQuest_Phone : MonoBehaviour
{

    public GameObject message;
    public GameObject newMessage;
    public tk2dUIItem newMessageOpenBtn;
    public tk2dTextMesh newMessageText;
    public tk2dTextMesh newMessageNameTxt;
    public tk2dUIItem messageCloseBtn;
    public tk2dTextMesh messageFromTxt;
    public tk2dTextMesh messageBodyTxt;
    bool isOpened;
    bool vibroIsOn=true;
    //---
    void Start()
    {
        messageCloseBtn.OnUp += close;
        newMessageOpenBtn.OnUp += openSms;
    }
    //---
    public void showSms(System.Collections.Hashtable smsData)
    {
        isOpened = true;
        message.SetActive(false);
        newMessage.SetActive(true);

        string from = (smsData["from"].ToString());
        string body = (smsData["body"].ToString());

        newMessageNameTxt.text = from;
        newMessageNameTxt.Commit();
        messageFromTxt.text = "from: " + from;
        messageFromTxt.Commit();
        messageBodyTxt.text = body;
        messageBodyTxt.Commit();

        //check ach sms count
        DbObject ach = DbManager.instance.getDataFromTable("achievement_vars", "name", "sms_count");
        int smsCount = System.Convert.ToInt32(ach.getDataValue("value"));
        // The stored count is read, incremented and saved back, so the achievement call is made
        // for the third message and again for every later one.
        smsCount++;
        if (smsCount >= 3)
        {
            AchievementsManager.getI.achievementUnlocked("achievement_32");
        }

        ach.setDataValue("value", smsCount.ToString());
        DbManager.instance.save(ach);

        vibroIsOn = true;
        Invoke("vibroOff", 1);
    }
    //---
    void close()
    {
        isOpened = false;
        NotificationCenter.getI.postNotification("closeQuestPhone", this);
    }

    //---
    void vibroOff()
    {
        vibroIsOn = false;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && isOpened)
        {
            close();
        }

        if (vibroIsOn)
        {
            Handheld.Vibrate();
        }
    }

    void OnEnable()
    {
        // When the target resolution's width-to-height ratio is under 1.5, the overlay is shown
        // unrotated at unit scale; 1024x768, about 1.33, takes this path. Otherwise it is turned
        // 270 degrees for LandscapeRight and 90 degrees for any other orientation.
        if (tk2dCamera.inst.TargetResolution.x / tk2dCamera.inst.TargetResolution.y < 1.5f)
        {
            transform.localEulerAngles = new Vector3(0, 0, 0);
            transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            if (Screen.orientation == ScreenOrientation.LandscapeRight)
            {
                transform.localEulerAngles = new Vector3(0, 0, 270);
            }
            else
            {
                transform.localEulerAngles = new Vector3(0, 0, 90);
            }
        }
    }
    //---
    void openSms()
    {
        message.SetActive(true);
        newMessage.SetActive(false);
    }
}
