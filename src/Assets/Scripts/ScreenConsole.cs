/*
 * Shows an on-screen log. log appends one line to a text mesh, and instance finds the object named
 * CONSOLE or spawns it from a Resources prefab.
 */
using UnityEngine;

public class ScreenConsole : MonoBehaviour {
		
	private MeshRenderer _rend;    
	private tk2dTextMesh _tMesh;	
	
	void Awake ()
	{		
		_rend = GetComponent<MeshRenderer>();
		_tMesh = GetComponent<tk2dTextMesh>();
	}

	void Start () {
	}
	

	void Update () {
		if(Input.GetKeyUp(KeyCode.C))
        {
        }


	}

	
	public void log(object msg)
	{
		_tMesh.text += msg.ToString() + "\n";
		
		// The check runs after appending, so the message that reaches maxChars is cleared along
		// with everything before it.
		if(_tMesh.text.Length >= _tMesh.maxChars)
		{
			_tMesh.text = string.Empty;
		}
		
		_tMesh.Commit();
	}
	
	
	public static ScreenConsole instance() {
		ScreenConsole result = null;
        
		if (GameObject.Find("CONSOLE") != null)
		{
			result = GameObject.Find("CONSOLE").GetComponent<ScreenConsole>();
		}
		else
		{
			Object consolePrefab = Resources.Load("CONSOLE");				 
			GameObject consoleObj = Object.Instantiate(consolePrefab) as GameObject;
			consoleObj.name = "CONSOLE";
			consoleObj.transform.position = new Vector3(0, 78, -53);		
			result = consoleObj.GetComponent<ScreenConsole>();
		}
		return result; 
	}
}
