/*
 * Drives a branching console dialogue read from the quests_data XML resource. Each enable shows a
 * loading screen. The desktop that follows loads the sixth question and names its document icon,
 * and pressing the icon types out the question's localized text. When the typing ends, the node's
 * answers, if any, are listed and typed out. The input then accepts a choice, which selects that
 * answer node, and its text is typed next. A node without answers ends the dialogue; any key then
 * completes the quest, grants an achievement and adds 100 experience.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

public class SpecialQuest_PCDialog : Quest
{
    XmlDocument data;
    XmlNode currentQuest;
    public tk2dUIItem documentIcon;
    string currentDialogState;
    string answer = string.Empty;
    string dialogText = string.Empty;
    public tk2dSprite screen;
    public tk2dUIItem closeBtn;
    public GameObject blackScreen;
    bool isWaitingAnswersNow;
    bool questIsEnded;
    System.Random rnd = new System.Random();
    public tk2dTextMesh dialog;
    public tk2dTextMesh documentName;
    public tk2dUITextInput consoleInputItem;
    public tk2dUIItem enterButton;

    //---
    void Awake()
    {
        loadData();
    }
    //---
    void loadData()
    {
        TextAsset xmlAsset = Resources.Load<TextAsset>("quests_data");
        data = new XmlDocument();
        data.LoadXml(xmlAsset.text);
    }
    //---
    void OnEnable()
    {
        loadingScreen();
    }
    //---
    void Start()
    {
        documentIcon.OnDown += startDialog;
        enterButton.OnUp += onEnterPressed;
        closeBtn.OnUp += close;
    }
    //-
    void onEnterPressed()
    {
        if (isWaitingAnswersNow)
        {
            answer = consoleInputItem.Text;
            // && binds tighter than ||, so "1" and "2" are always accepted, and "3" only when the
            // current node has more than two answers.
            if (answer == "1" || answer == "2" || answer == "3" && currentQuest.SelectSingleNode("//answers").ChildNodes.Count > 2)
            {
                answered();
            }
            consoleInputItem.Text = string.Empty;
        }
    }
    //---
    void loadingScreen()
    {
        blackScreen.gameObject.SetActive(false);
        consoleInputItem.Text = string.Empty;
        documentIcon.gameObject.SetActive(false);
        screen.SetSprite("windows95_loading");
        Invoke("desktopScreen", 1);
    }
    //----
    void desktopScreen()
    {
        screen.SetSprite("windows95_desktop");
        documentIcon.gameObject.SetActive(true);
        show(data.SelectSingleNode("//questions").ChildNodes[5].Attributes["name"].Value);
    }
    //---
    public void show(string questName)
    {
        questIsEnded = false;
        // The matching question is copied into a new document. Later //text and //answers queries
        // search the whole owning document, so this way they see only this question.
        currentQuest = data.SelectSingleNode("//questions/question[@name='" + questName + "']");
        XmlDocument t = new XmlDocument();
        t.LoadXml(currentQuest.OuterXml);
        currentQuest = t.FirstChild;
        documentIcon.gameObject.SetActive(true);
        documentName.text = LanguageManager.Instance.GetTextValue("Quest PC bat name: " + currentQuest.Attributes["bat_name"].Value);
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
        consoleInputItem.gameObject.SetActive(false);
        dialog.text = LanguageManager.Instance.GetTextValue("Quest PC Text: " + currentQuest.SelectSingleNode("//text").InnerText);
        // maxChars starts at 0, so animateDialog reveals the text one character at a time.
        dialog.maxChars = 0;
        dialog.Commit();
        dialogText = dialog.text;
        // currentDialogState is "q" while a node's text is typed and "a" while its answer list is
        // typed. dialogAnimated branches on it when the typing finishes.
        currentDialogState = "q";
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
            // Each character waits 0.2, 0.1 or about 0.067 seconds.
            yield return new WaitForSeconds(0.2f / rnd.Next(1, 4));
        }
        dialogAnimated();
    }
    //------
    void dialogAnimated()
    {

        if (currentDialogState == "q")
        {
            currentDialogState = "a";
            // Reparsing again keeps //answers limited to the current node after answered has moved
            // it to a child answer.
            XmlDocument t = new XmlDocument();
            t.LoadXml(currentQuest.OuterXml);
            currentQuest = t.FirstChild;
            if (currentQuest.SelectSingleNode("//answers") != null)
            {
                XmlNodeList answers;
                answers = currentQuest.SelectSingleNode("//answers").ChildNodes;
                for (int i = 0; i < answers.Count; i++)
                {
                    string temp = answers[i].Attributes["text"].Value;
                    temp = LanguageManager.Instance.GetTextValue(temp);
                    dialog.text += "\n" + (i + 1) + ". " + temp;
                }
                dialog.text += "\n?";
                answer = "?";
                dialog.Commit();
                StartCoroutine("animateDialog");
            }
            else
            {
                dialogEnded();
            }
        }
        else
        {
            // This branch runs once the answer list has been typed, so input opens only when all
            // choices are shown.
            waitAnswers();
        }
    }
    //---
    void waitAnswers()
    {
        consoleInputItem.gameObject.SetActive(true);
        dialogText = dialog.text;
        isWaitingAnswersNow = true;
    }
    //---
    void dialogEnded()
    {

        dialog.text += "\n\n"+LanguageManager.Instance.GetTextValue("Quest PC press any key");
        // maxChars jumps to the full length, so the closing prompt appears at once.
        dialog.maxChars = dialog.text.Length;
        dialog.Commit();
        questIsEnded = true;
    }
    //---
    void Update()
    {
        if (questIsEnded && Input.anyKeyDown)
        {
            completeQuest();
        }
    }
    //-----
    void answered()
    {
        consoleInputItem.gameObject.SetActive(false);
        dialog.text += answer;
        dialog.Commit();
        consoleInputItem.Text = string.Empty;
        isWaitingAnswersNow = false;
        XmlDocument t = new XmlDocument();
        t.LoadXml(currentQuest.OuterXml);
        currentQuest = t.FirstChild;
        // The typed digit is one-based: "2" selects the second answer node, which becomes the
        // current node for the next round.
        currentQuest = currentQuest.SelectSingleNode("//answers").ChildNodes[(System.Convert.ToInt32(answer)) - 1];
        // The chosen answer's first child holds the follow-up text. maxChars is still where the
        // last typing stopped, so only the appended digit and text are revealed.
        dialog.text += "\n" + LanguageManager.Instance.GetTextValue("Quest PC Text: " + currentQuest.FirstChild.InnerXml);
        dialog.Commit();
        currentDialogState = "q";

        dialogText = dialog.text;
        StartCoroutine("animateDialog");
    }
    //------

    void completeQuest()
    {
        AchievementsManager.getI.achievementUnlocked("achievement_12");
        NotificationCenter.getI.postNotification("questCompleted",this);
        NotificationCenter.getI.postNotification("closeQuest",this);

        ExperienceManager.getI.addExperience(100);
    }
    //-----
    void close()
    {
        NotificationCenter.getI.postNotification("closeQuest", this);
    }
}
