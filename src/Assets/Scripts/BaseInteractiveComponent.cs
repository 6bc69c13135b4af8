/*
 * Base behaviour for clickable room objects. Awake adds a tk2d UI item, a box collider and a click
 * zone, and the item's OnUp calls action. action only proceeds when isChecked and isActive are
 * both true, and reports the object's name to QuestsManager a second later. state lives in the
 * DbObject given to configurate and is saved on every write, unless toSaveStates is off, in which
 * case it stays in memory.
 */
using System;
using UnityEngine;
using System.Collections;
using Daedalic.Dbtool.Client;

public class BaseInteractiveComponent : MonoBehaviour {
	/// <summary>
	/// Must be true for action to proceed; nonActive clears it.
	/// </summary>
	public bool isChecked;
	protected DbObject dbObj;

	public bool isActive = true;
	protected UI_PC_ClickZone clickZone;
	public int floorNum;

	public bool toSaveStates = true;

	[HideInInspector]
	public string needItemName;

	private string _state;

	public event Action<BaseInteractiveComponent> nonActive_evnt;

	protected virtual void Awake() {
		createHoverHighlights();
		createClickZone();
	}

	protected virtual void createHoverHighlights() {
		tk2dUIItem itm = gameObject.AddComponent<tk2dUIItem>();
		// Grows the collider by 20 units in x and y beyond its default size; Bird replaces center
		// and size afterwards.
		gameObject.AddComponent<BoxCollider>().size += new Vector3(20f, 20f, 1f);

		itm.isHoverEnabled = false;

		itm.OnUp += action;
	}

	protected virtual void createClickZone() {
		if (gameObject.GetComponent<UI_PC_ClickZone>() == null) {
			clickZone = gameObject.AddComponent<UI_PC_ClickZone>();
		} else {
			clickZone = gameObject.GetComponent<UI_PC_ClickZone>();
		}

		clickZone.toShowActionIcon = true;
	}

	public virtual void action() {
		if (!isChecked)//not checked 
			return;

		if (!isActive)//not active
			return;
		
		GetComponent<tk2dSprite>().color = Color.white;
		clickZone.cursorState = "arrow";

		// Invoke finds the method by its name string, so renaming sendToQuestManager would
		// silently stop the report.
		Invoke("sendToQuestManager", 1.0f);
	}

	private void sendToQuestManager() {
		QuestsManager.getI.interactiveObjectUsed(this.name);
	}

	public virtual void nonActive() {
		isChecked = false;
		if (nonActive_evnt != null) {
			nonActive_evnt(this);
		}
	}

	public virtual void configurate(DbObject dbObject_in, bool isKnownRoom) {
		dbObj = dbObject_in;
	}

	public virtual void checkState() {
	}

	public virtual void sleep(bool isSleep_in) {
		clickZone.isActive = !isSleep_in && isActive;

		// On waking, a paper object is removed for good once the journal holds 51 or more entries:
		// its room_objects row is matched by name, floor and the grandparent's name minus its
		// first five characters, then deleted, and the GameObject is destroyed.
		if (this.name == "paper" && !isSleep_in && DbManager.instance.fetch("journal").Count >= 51) {
			DbManager.instance.addEqualCriteria("name", "paper");
			DbManager.instance.addEqualCriteria("floor_index", floorNum.ToString());
			DbManager.instance.addEqualCriteria("room", transform.parent.parent.name.Substring(5));
			ArrayList tmp = DbManager.instance.fetch("room_objects");
			if (tmp.Count > 0) {
				DbManager.instance.delete((DbObject)tmp[0]);
			}

			Destroy(gameObject);
		}
	}

	public string state {
		get {
			if (!toSaveStates)
				return _state;

			return dbObj.getDataValue("state");
		}
		set {
			if (!toSaveStates) {
				_state = value;
				return;
			}
			dbObj.setDataValue("state", value);
			DbManager.instance.save(dbObj);
		}
	}
}
