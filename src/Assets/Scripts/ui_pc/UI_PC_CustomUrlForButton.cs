/*
 * Opens customUrl through the system when the attached tk2d UI item is pressed down.
 */
using UnityEngine;

public class CustomURLButton : MonoBehaviour
{
	public string customUrl;

	void Start()
	{
		GetComponent<tk2dUIItem>().OnDown += gotoUrl;
	}

	private void gotoUrl()
	{
		Application.OpenURL(this.customUrl);
	}
}
