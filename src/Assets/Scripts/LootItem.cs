/*
 * Animates a picked-up item: after a delay it rises 100 units, then flies to the UI bag while
 * growing. On arrival it shrinks to zero, then shows its name popup, or posts
 * "uiDictaphonePlayLast" for a tape, and destroys itself.
 */
using System;
using System.Collections;
using UnityEngine;

public class LootItem : MonoBehaviour
{
	public void take()
	{
		// The default delay is 0.7 s.
		base.StartCoroutine("popUpAction", 0.7f);
	}

	public void take(float delay)
	{
		base.StartCoroutine("popUpAction", delay);
	}

	private IEnumerator popUpAction(float inTime)
	{
		yield return new WaitForSeconds(inTime);
		Vector3 targetPoint = base.transform.position + 100f * Vector3.up;
		// Speed is chosen so the rise takes popupTime: 100 units / 0.5 s = 200 units per second.
		float speed = Vector3.Distance(targetPoint, base.transform.position) / this.popupTime;
		// MoveTowards lands exactly on the target, so the exact-zero comparison ends the loop.
		while (Vector3.Distance(base.transform.position, targetPoint) != 0f)
		{
			base.transform.position = Vector3.MoveTowards(base.transform.position, targetPoint, Time.deltaTime * speed);
			yield return Time.deltaTime;
		}
		base.StartCoroutine("gotoBagAction");
		yield break;
	}

	private IEnumerator gotoBagAction()
	{
		Vector3 targetPoint = GameObject.Find("UI").transform.FindChild("CharacterInfo").FindChild("Bag").position;
		float speed = Vector3.Distance(targetPoint, base.transform.position) / this.gotoBagTime;
		// Growth per second scales with 1 / targetFrameRate; at 60 fps it is 1 / 0.5 / 60 / 2 ≈
		// 0.0167, then doubled per frame below.
		float scaleSpeed = 1f / this.gotoBagTime / (float)Application.targetFrameRate / 2f;
		// Stops within 1 unit; the +2 per frame on the step makes sure it arrives even when
		// deltaTime is tiny.
		while (Vector3.Distance(base.transform.position, targetPoint) > 1f)
		{
			base.transform.position = Vector3.MoveTowards(base.transform.position, targetPoint, Time.deltaTime * speed + 2f);
			base.transform.localScale += new Vector3(scaleSpeed * Time.deltaTime * 2f, scaleSpeed * Time.deltaTime * 2f);
			yield return Time.deltaTime;
		}
		base.transform.localScale = Vector3.zero;
		if (!this.isTape)
		{
			UI_PC_LootItemNamePopup.add(this.itemName);
		}
		else
		{
			NotificationCenter.getI.postNotification("uiDictaphonePlayLast", this);
		}
		UnityEngine.Object.Destroy(base.gameObject);
		yield break;
	}

	public string itemName;

	public bool isTape;

	private UnityEngine.Object lootItemNamePopupPrefab;

	private float popupTime = 0.5f;

	private float gotoBagTime = 0.5f;
}
