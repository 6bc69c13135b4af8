/*
 * Plays dictaphone recordings whose "isKnown" flag is "True". refresh reloads the known list and
 * redraws the counter, arrows and play or pause icon, and it hides the whole object while no
 * record is known. currentRecord is 1-based and shared by every method. play and stop call refresh
 * after changing isPlaying, and a timed Invoke stops playback when the record's duration ends.
 */
using UnityEngine;
using System.Collections;

public class UI_PC_DictaphoneController : MonoBehaviour {
	public tk2dUIItem icon;
	public GameObject iconStatePlay;
	public GameObject iconStatePause;
	public tk2dTextMesh subs;
	
	public tk2dUIItem counterRightButton;
	public tk2dUIItem counterLeftButton;
	public tk2dTextMesh counterText;
	
	[HideInInspector]
	public ArrayList knownRecordsData;
	
	[HideInInspector]
	public ArrayList knownRecords;
	
	/// <summary>
	/// 1-based index into knownRecords; 0 means not yet chosen and is turned into 1 by refresh.
	/// </summary>
	int currentRecord;
	
	bool isPlaying = false;

	string lang = "en";
	
	void Start() {
		lang = LanguageManager.Instance.language == "ru" ? "ru" : "en";

		NotificationCenter.getI.addCallback("uiDictaphonePlayLast", playNewRecord);
		
		refresh();
		
		icon.OnUp += switchPlay;
		counterRightButton.OnUp += nextRecord;
		counterLeftButton.OnUp += prevRecord;
	}
	
	void playNewRecord(object sender_in) {
		stop();
		refresh();
		
		// Set after refresh so it points at the last known record, the one just added.
		currentRecord = knownRecords.Count;
		play();
	}
	
	void refresh() {
		// The criterion is added just before fetch to limit it to known records.
		DbManager.instance.addEqualCriteria("isKnown", "True");
		ArrayList dictaphoneRecords = DbManager.instance.fetch("dictaphone");
		
		knownRecords = new ArrayList();
		knownRecordsData = new ArrayList();
		for(int i = 0; i < dictaphoneRecords.Count; i++) {
			knownRecords.Add(((DbObject)dictaphoneRecords[i]).getDataValue("name"));
			knownRecordsData.Add(dictaphoneRecords[i] as DbObject);
		}
		
		if(knownRecords.Count == 0) {
			gameObject.SetActive(false);
			return;
		} else {
			gameObject.SetActive(true);
		}
		
		// Out-of-range values after a list change fall back to the first record.
		if(currentRecord == 0 || currentRecord > knownRecords.Count) {
			currentRecord = 1;
		}
		counterText.text = currentRecord + "/" + knownRecords.Count;
		counterText.Commit();
		
		// Arrows are hidden at the ends of the list, so next and prev cannot move past the first
		// or last record.
		counterRightButton.gameObject.SetActive(currentRecord < knownRecords.Count);
		counterLeftButton.gameObject.SetActive(currentRecord > 1);
		
		iconStatePlay.SetActive(!isPlaying);
		iconStatePause.SetActive(isPlaying);
	}
	
	void switchPlay() {
		if(knownRecords.Count == 0) {
			return;
		}
		
		if(isPlaying) {
			stop();
		} else {
			play();
		}
	}

	void play() {
  		// Sound events are named from the record name and language, such as "play_<name>_ru".
  		GetComponent<EventSounds>().ReceiveEvent("play_" + knownRecords[currentRecord - 1].ToString() + "_" + lang);
		subs.gameObject.SetActive(true);
		subs.text = LanguageManager.Instance.GetTextValue(knownRecords[currentRecord - 1].ToString());
		subs.Commit();
		isPlaying = true;
		
		// The record's column for the current language holds its length in seconds, and stop runs
		// when that time is up.
		Invoke("stop", float.Parse(((DbObject)knownRecordsData[currentRecord - 1]).getDataValue(lang)));
		
		refresh();
	}

	void stop() {
		CancelInvoke("stop");
		GetComponent<EventSounds>().ReceiveEvent("stop_dictaphone");
		subs.gameObject.SetActive(false);
		isPlaying = false;
		
		refresh();
	}
	
	void nextRecord() {
		stop();
		currentRecord++;
		
		refresh();
	}
	
	void prevRecord() {
		stop();
		currentRecord--;
		
		refresh();
	}
}
