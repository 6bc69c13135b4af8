/*
 * Simulates a locked computer. Each enable shows a loading image, and one second later a desktop
 * with a single document icon. Tapping the icon opens a black console that asks for a password,
 * and Enter submits the input text only while an answer is awaited. A wrong entry adds a refusal
 * to the transcript and asks again. The expected text ends the wait, sets an ending cutscene and
 * types out a localized message. After that any key posts "questCompleted" and "closeQuest", while
 * the close button only posts "closeQuest".
 */
using UnityEngine;
using System.Collections;

public class SpecialQuest_LastPC : Quest
{

    public tk2dUIItem documentIcon;
    string answer = string.Empty;
    public tk2dSprite screen;
    public tk2dUIItem closeBtn;
    public GameObject blackScreen;
    System.Random rnd = new System.Random();
    public tk2dTextMesh dialog;
    public tk2dTextMesh documentName;
    public tk2dUITextInput consoleInputItem;
    public tk2dUIItem enterButton;

    string introText = "ACCESS DENIED! \nENTER PASS: ";
    bool isWaitingAnswersNow;
    bool questIsEnded;
    string rightAnswer = "mr.wgmthooh";

    void OnEnable()
    {
        loadingScreen();
    }
    //---
    void Start()
    {
        documentIcon.OnUp += startDialog;
        enterButton.OnUp += onEnterPressed;
        closeBtn.OnUp += close;
    }
    //-
    void onEnterPressed()
    {
        if (isWaitingAnswersNow)
        {
            answered();
        }
    }
    //---
    void loadingScreen()
    {
        consoleInputItem.Text = string.Empty;
        blackScreen.SetActive(false);
        documentIcon.gameObject.SetActive(false);
        screen.SetSprite("windows95_loading");
        Invoke("desktopScreen", 1);
    }
    //----
    void desktopScreen()
    {
        screen.SetSprite("windows95_desktop");
        documentIcon.gameObject.SetActive(true);
        documentName.text = "mv-17.com";
        documentName.Commit();
    }
    //---
    void closePrintDialog()
    {
        documentIcon.OnDown += startDialog;
    }
    //---
    void startDialog()
    {
        documentIcon.gameObject.SetActive(false);
        blackScreen.SetActive(true);
        dialog.text = introText;
        dialog.Commit();
        waitAnswers();
    }
    //---
    void waitAnswers()
    {
        consoleInputItem.gameObject.SetActive(true);
        isWaitingAnswersNow = true;
    }
    //---
    void Update()
    {
        // questIsEnded is set before the typing starts, so a key press during the typing already
        // completes the quest.
        if (questIsEnded && Input.anyKeyDown)
        {
            completeQuest();
        }
    }
    //-----
    void answered()
    {
        answer = consoleInputItem.Text;
        consoleInputItem.Text = string.Empty;
        dialog.text += answer;
        dialog.Commit();

        if (rightAnswer == answer)
        {
            isWaitingAnswersNow = false;
            dialog.text += "\n \nMr. Wizard, get me the hell out of here.";
            dialog.Commit();
            showExperimentInfo();
        }
        else
        {
            // introText keeps the whole transcript after each miss, so reopening the console
            // through startDialog shows every earlier attempt.
            introText = dialog.text +"\nYou know that road. You know exactly where it ends. And I know that's not where you want to be…\n\nACCESS DENIED! \nENTER PASS: ";
            dialog.text = introText;
            dialog.Commit();
        }
        answer = string.Empty;
    }

    //-----
    void showExperimentInfo()
    {
        questIsEnded = true;
        CutscenesManager.getI.setCurrentCutscene("end_3");
        // maxChars is fixed at the current length before the message is appended, so only the new
        // text is hidden and then revealed.
        dialog.maxChars = dialog.text.Length;
        dialog.text += "\n \n" + LanguageManager.Instance.GetTextValue("SECRET_ENDING_1");
        dialog.Commit();
        StartCoroutine("animateDialog");
    }
     //---
    IEnumerator animateDialog()
    {
        while (true)
        {
            dialog.maxChars += 1;
            dialog.Commit();
            if (dialog.maxChars >= dialog.text.Length)
            {
                break;
            }
            // Next(1, 4) returns 1 to 3, so each character waits 0.1, 0.05 or about 0.033 seconds.
            yield return new WaitForSeconds(0.1f / rnd.Next(1, 4));
        }
    }
    //------

    void completeQuest()
    {
        NotificationCenter.getI.postNotification("questCompleted",this);
        NotificationCenter.getI.postNotification("closeQuest",this);
    }
    //-----
    void close()
    {
        NotificationCenter.getI.postNotification("closeQuest", this);
    }
}
