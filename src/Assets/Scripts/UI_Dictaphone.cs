/*
 * Runs the dictaphone panel, which has a tape picker and a player view. In the picker, only tapes
 * marked known in the dictaphone table are lit and clickable. The player view shows one known
 * record with subtitles, a counter and next and previous arrows. Clicking a tape converts its
 * position in the whole table into its position among known records, and refresh redraws
 * everything from currentRecord and isPlaying. Playing fires a language-specific sound event and
 * schedules stop after the record's length; disabling the panel stops the sound and returns to the
 * picker.
 */
using UnityEngine;
using System.Collections;

public class UI_Dictaphone : MonoBehaviour {
	
	public tk2dUIItem[] tapes;
	public GameObject tapePicker;
	public GameObject inTape;
	
	public tk2dUIItem closeBtn;
	public tk2dUIItem playStopBtn;
	public tk2dUIItem nextBtn;
	public tk2dUIItem prevBtn;
	public tk2dTextMesh numOfTapesTxt;
	public tk2dTextMesh subs;
	
	[HideInInspector]
	public System.Collections.ArrayList knownRecordsData;
	[HideInInspector]
	public System.Collections.ArrayList knownRecords;
	
	private bool isPlaying = false;
	
	/// <summary>
	/// A 1-based position in the known-records list, not in the full table; refresh resets it to 1
	/// when it is 0 or past the end.
	/// </summary>
	private int currentRecord = 1;
	
	private string lang = "en";
	
	void Start () {
		// Any language other than ru falls back to en; the value picks both the sound event suffix
		// and the duration column.
		lang = LanguageManager.Instance.language == "ru" ? "ru" : "en";
		
		for (int j=0; j<tapes.Length; j++) {
			tapes[j].OnClickUIItem += onTapeClick;
		}
		
		playStopBtn.OnUp += switchPlay;
		nextBtn.OnUp += nextRecord;
		prevBtn.OnUp += prevRecord;
		closeBtn.OnUp += closeInTape;
	}
	
	void OnEnable () {
		checkDictaphoneTapes();
	}
	
	private void checkDictaphoneTapes () {
		
		System.Collections.ArrayList dictaphone_tapes = DbManager.instance.fetch("dictaphone");
		// Table rows and tapes are matched by index, so tapes needs at least as many items as the
		// table has rows, in the same order.
		for (int i=0; i<dictaphone_tapes.Count; i++) {
			DbObject tape = (dictaphone_tapes[i] as DbObject);
			
			// выбор спрайта
			tapes[i].transform.FindChild("icon").GetComponent<tk2dSprite>().color = tape.getDataValue("isKnown") == "True" ? Color.white : new Color(1,1,1,0.1f);
			
			// клик
			tapes[i].collider.enabled = tape.getDataValue("isKnown") == "True";
		}
	}
	
	private void onTapeClick (tk2dUIItem tape) {
		// The item name from index 5 onward is parsed as a 1-based tape number in the full table.
		// For example, tape 4 with tapes 1 and 3 known and tape 2 unknown gives knownBefore 2, so
		// record 3 of the known list opens.
		int tapeNum = System.Convert.ToInt32(tape.name.Substring(5));
		
		// its place among the known records (refresh lists only those)
		System.Collections.ArrayList dictaphone_tapes = DbManager.instance.fetch("dictaphone");
		int knownBefore = 0;
		for (int i=0; i<tapeNum-1; i++) {
			if ((dictaphone_tapes[i] as DbObject).getDataValue("isKnown") == "True")
				knownBefore++;
		}
		tapePicker.SetActive(false);
		showTape(knownBefore+1);
	}
	
	
	private void showTape (int tapeNum) {
		inTape.SetActive(true);
		
		currentRecord = tapeNum;
		refresh();
	}
	
	private void refresh () {
		
		// Fetched under an isKnown = True criterion. Both lists are rebuilt on every refresh, with
		// each record's name and row at matching indexes.
		DbManager.instance.addEqualCriteria("isKnown", "True");
		System.Collections.ArrayList dictaphone_records = DbManager.instance.fetch("dictaphone");
		
		knownRecords = new System.Collections.ArrayList();
		knownRecordsData = new System.Collections.ArrayList();
		for (int i=0; i<dictaphone_records.Count; i++) {
			knownRecords.Add((dictaphone_records[i] as DbObject).getDataValue("name"));
			knownRecordsData.Add(dictaphone_records[i] as DbObject);
		}
		
		// With 3 known records, a currentRecord of 4 or 0 becomes 1.
		if (currentRecord == 0 || currentRecord > knownRecords.Count)
			currentRecord = 1;
		
		numOfTapesTxt.text = currentRecord + "/" + knownRecords.Count;
		numOfTapesTxt.Commit();
		
		// стрелки
		if (currentRecord < knownRecords.Count) {
			nextBtn.GetComponent<BoxCollider>().enabled = true;
			tk2dSprite sprite = nextBtn.GetComponent<tk2dSprite>();
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1.0f);
		}else{
			nextBtn.GetComponent<BoxCollider>().enabled = false;
			tk2dSprite sprite = nextBtn.GetComponent<tk2dSprite>();
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0.25f);
		}
		
		if (currentRecord > 1) {
			prevBtn.GetComponent<BoxCollider>().enabled = true;
			tk2dSprite sprite = prevBtn.GetComponent<tk2dSprite>();
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1.0f);
		}else{
			prevBtn.GetComponent<BoxCollider>().enabled = false;
			tk2dSprite sprite = prevBtn.GetComponent<tk2dSprite>();
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0.25f);
		}
		
		// кнопка
		string sprite_name = isPlaying == true ? "dictaphone_pause" : "dictaphone_play";
		playStopBtn.GetComponent<tk2dSprite>().SetSprite(sprite_name);
		
		// вывод в текст
		if (knownRecords.Count > 0) {
			subs.text = LanguageManager.Instance.GetTextValue(knownRecords[currentRecord-1].ToString());
			subs.Commit();
			// The scroll length grows in integer steps: 200 characters gives 200 / 80 = 2, times
			// 60 = 120.
			subs.transform.parent.parent.GetComponent<tk2dUIScrollableArea>().ContentLength = subs.NumTotalCharacters() / 80 * 60;
		}
	}
	
	private void play () {
		
		// звук
		GetComponent<EventSounds>().ReceiveEvent("play_"+knownRecords[currentRecord-1].ToString()+"_"+lang);
		isPlaying = true;
		
		// The record's column for the current language is parsed as the number of seconds until
		// stop is invoked.
		Invoke("stop", float.Parse((knownRecordsData[currentRecord-1] as DbObject).getDataValue(lang)));
		
		refresh();
	}
	
	private void stop () {
		
		// Cancelling the pending call keeps a manual stop or a record change from being followed
		// by a stale timed stop.
		CancelInvoke("stop");
		
		GetComponent<EventSounds>().ReceiveEvent("stop_dictaphone");
		isPlaying = false;
		
		
		refresh();
	}
	
	private void nextRecord () {
		// Playback stops before moving, so the new record starts paused.
		stop();
		
		currentRecord++;
		refresh();
	}
	
	private void prevRecord () {
		stop();
		
		currentRecord--;
		refresh();
	}
	
	private void switchPlay () {
		// There is nothing to play when no record is known.
		if (knownRecords.Count == 0)
			return;
		
		if (isPlaying) {
			stop();
		} else {
			play();
		}
	}
	
	private void closeInTape () {
		stop();
		
		inTape.gameObject.SetActive(false);
		tapePicker.gameObject.SetActive(true);
	}
	
	void OnDisable() {
        // Leaving the panel stops the sound and returns to the picker, so reopening it starts
        // there.
        closeInTape();
	}
	
}
