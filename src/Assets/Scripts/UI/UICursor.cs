/*
 * A sprite cursor replaces the system pointer. Start publishes the instance for getI, Update hides
 * the OS cursor every frame and moves the sprite to the mouse's world position while keeping its
 * z, and changeState swaps the sprite.
 */
using UnityEngine;

//Тк2д или простой
public class UICursor : MonoBehaviour {
	
	/***
	 * Инициализация 
	 ***/
	 
	public static UICursor cursorInstance;
	public tk2dSprite graphix;
	
	private string currentState = "arrow";
	
	public static UICursor getI () {
		return cursorInstance;
	}
	
	void Start () {
		cursorInstance = this;
		Screen.showCursor = false;
	}
	
	void Update () {
		//Скрываем курсор виндоус
		Screen.showCursor = false;
		//Перемещаем курсор
		
		Vector3 pos = tk2dCamera.inst.camera.ScreenToWorldPoint(Input.mousePosition);
		transform.position = new Vector3 (pos.x, pos.y, transform.position.z);
	}
	
	//Меняет иконку курсора
	public void changeState (string stateName_in) {
		
		// A repeated state is ignored; attack tints the sprite red and any other state white.
		if (stateName_in == currentState)
			return;
			
		currentState = stateName_in;
		
		graphix.SetSprite("cursor_" + stateName_in);
		
		if (stateName_in == "attack") {
			graphix.color = Color.red;
		} else {
			graphix.color = Color.white;
		}
	}
	
}
