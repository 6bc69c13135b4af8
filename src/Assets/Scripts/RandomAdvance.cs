/*
 * On start, picks one advice key at random and shows its localized text, prefixed by the localized
 * word "Advice", in a text mesh.
 */
using UnityEngine;
using System;

public class RandomAdvance : MonoBehaviour {

	

	private System.Random rnd = new System.Random();
	public tk2dTextMesh adviceText;

	public string[] adviceList;
	
	// Use this for initialization
	void Start () {
		string advice = adviceList[rnd.Next(0, adviceList.Length)];
		
		adviceText.text = LanguageManager.Instance.GetTextValue("Advice") + ": " + LanguageManager.Instance.GetTextValue("Advice: " + advice);
		
		adviceText.Commit();	
	}

}
