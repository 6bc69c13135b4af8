/*
 * Runs a small fake desktop minigame. Enabling the object shows a loading screen, and after one
 * second a desktop with icons appears. Clicking My Computer or Start shows a death screen and
 * closes the quest a second later. Clicking the basket once reveals a document, and clicking the
 * document opens a print dialog whose print button completes the quest. Whether the document was
 * revealed survives re-enabling, while the dialog's button handlers stay attached only while it is
 * open.
 */
using UnityEngine;

public class SpecialQuest_Windows95 : Quest 
{
	public tk2dUIItem myComputerIcon;
	public tk2dUIItem basketIcon;
	public tk2dUIItem documentIcon;
	public tk2dUIItem startButton;
	public tk2dSprite screen;
	public tk2dUIItem closeBtn;
	public GameObject printDialog;
	
	
	private bool documentIsAdded = false;
	
	/////////////////////////////////////
	#region browsers
	/////////////////////////////////////
	private void Awake () 
	{
		myComputerIcon.OnDown += deathScreen;
		startButton.OnDown += deathScreen;
		
		basketIcon.OnDown += addDocument;
		documentIcon.OnDown += printDocument;
		
		closeBtn.OnUp += close;
	}
	/////////////////////////////////////
	#endregion
	/////////////////////////////////////
	
	
	/////////////////////////////////////
	#region custom methods
	/////////////////////////////////////
	private void OnEnable()
	{
		loadingScreen();
	}
	
	private void loadingScreen()
	{
		hideAllIcons();
		screen.SetSprite("windows95_loading");
		// Invoke finds the method by its name, so renaming desktopScreen or close silently breaks
		// these delayed calls.
		Invoke("desktopScreen",1);
	}
	
	private void desktopScreen()
	{
		screen.SetSprite("windows95_desktop");
		myComputerIcon.gameObject.SetActive(true);
		basketIcon.gameObject.SetActive(true);
		if(documentIsAdded)
		{
			documentIcon.gameObject.SetActive(true);
		}
		else
		{
			documentIcon.gameObject.SetActive(false);
		}
		
	}
	private void deathScreen()
	{
		hideAllIcons();
		screen.SetSprite("windows95_deathscreen");
		Invoke("close",1);
	}
	
	private void close()
	{
		NotificationCenter.getI.postNotification("closeQuest",this);
	}
	
	private void hideAllIcons()
	{
		myComputerIcon.gameObject.SetActive(false);
		basketIcon.gameObject.SetActive(false);
		documentIcon.gameObject.SetActive(false);
		// Going through closePrintDialog detaches the print and cancel handlers and reattaches
		// printDocument, so reopening the dialog later does not stack duplicate handlers.
		if(printDialog.activeSelf) closePrintDialog();
		printDialog.SetActive(false);
	}
	
	private void addDocument()
	{
		documentIsAdded = true;
		// Unsubscribing makes the basket a one-time action for the life of this component.
		basketIcon.OnDown -= addDocument;
		basketIcon.GetComponent<tk2dSprite>().SetSprite("windows95_basket_empty");
		documentIcon.gameObject.SetActive(true);
	}
	
	private void printDocument()
	{
		// If the journal already holds EXPERIMENT_NOTE_1, the document leads to the death screen
		// instead of the print dialog.
		if(Character.getInstance().model.checkJournalContainsItem("EXPERIMENT_NOTE_1") != -1)
		{
			deathScreen();
			return;
		}
		
		if(printDialog.activeInHierarchy)
		{
			return;
		}
		
		documentIcon.OnDown -= printDocument;
		printDialog.SetActive(true);
		printDialog.transform.FindChild("print_btn").GetComponent<tk2dUIItem>().OnDown += completeQuest;
		printDialog.transform.FindChild("cancel_btn").GetComponent<tk2dUIItem>().OnDown += closePrintDialog;
	}
	
	private void completeQuest()
	{
		AchievementsManager.getI.achievementUnlocked("achievement_31");
		printDialog.transform.FindChild("print_btn").GetComponent<tk2dUIItem>().OnDown -= completeQuest;
		printDialog.transform.FindChild("cancel_btn").GetComponent<tk2dUIItem>().OnDown -= closePrintDialog;
		
		NotificationCenter.getI.postNotification("questCompleted",this);
		
		NotificationCenter.getI.postNotification("closeQuest",this);
	}
	
	private void closePrintDialog()
	{
		printDialog.transform.FindChild("print_btn").GetComponent<tk2dUIItem>().OnDown -= completeQuest;
		printDialog.transform.FindChild("cancel_btn").GetComponent<tk2dUIItem>().OnDown -= closePrintDialog;
		printDialog.SetActive(false);
		documentIcon.OnDown += printDocument;
	}
	/////////////////////////////////////
	#endregion
	/////////////////////////////////////
}
