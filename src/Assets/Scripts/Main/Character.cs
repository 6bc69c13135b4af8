/*
 * Controls the player character: it wires Pathfinder callbacks and NotificationCenter messages in
 * Awake, then turns clicks, movement, fights and timed hunger ticks into animation states, sounds
 * and changes to the CharacterData model. A click reaches goToRoom, which asks the Pathfinder for
 * a route; the Pathfinder then calls back checkYDirection, checkFlipX and checkFloorAndWaypoint
 * while walking and onMovingEnded on arrival. Fights run through the flags isNearEnemy,
 * IsReadyForAttack and isLockedForMoving: enemyInRoom draws the weapon, FightingManager triggers
 * attack, and animation events drive the hit, hurt and put-away steps. Every animation change goes
 * through changeState, which maps a state name plus the weapon type to an animation name. Hunger,
 * poison and death checks read and write the model's food and health and post
 * "updateCharacterStats" so the UI and checkStats react.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Character : MonoBehaviour
{
	/// <summary>
	/// changeState parses these names from strings with Enum.Parse, so any state name passed to it
	/// must match a member exactly; none and Count are not requested in the shown code.
	/// </summary>
	public enum ActionState
	{
		none = 0,
		idle,
		walk,
		walk_stairs_down,
		walk_stairs_up,
		hit,
		hurt,
		death_hungry,
		death_battle,
		Count
	};

	[HideInInspector] public Pathfinder pathfinder;
	public BaseSkeletonAnimation animationGraphix;
	public WeaponsControl weaponsControl;
	[HideInInspector] public FightingManager fightingManager;

	/// <summary>
	/// While true, goToRoom ignores clicks; it is set while running from a fight or when an enemy
	/// room is entered mid-walk, and cleared in onMovingEnded outside a fight or by
	/// heroCanGoAfterRunningFromEnemies.
	/// </summary>
	public bool isLockedForMoving { get; set; }

	/// <summary>
	/// Becomes true only after a weapon draw completes in weaponIsChanged; walking, running away
	/// and putting the weapon away set it back to false.
	/// </summary>
	public bool IsReadyForAttack
	{
		get
		{
			return this.isReadyForAttack;
		}
		set
		{
			isReadyForAttack = value;
		}
	}

	bool isReadyForAttack;

	/// <summary>
	/// Holds the last animation name actually played, including any weapon prefix, so it can differ
	/// from State; walk sounds and showWeapon's "idle" test read it.
	/// </summary>
	public string currentState = "idle";
	/// <summary>
	/// Toggles between "gameplay" and "fighting" so each music event is sent once per switch, not
	/// on every call.
	/// </summary>
	public string currentGlobalTrack = "gameplay";
	public bool isNearEnemy = false;
	public bool isNearBoss = false;
	System.Random rnd = new System.Random();
	/// <summary>
	/// Localized strings are fetched on first use and cached here.
	/// </summary>
	string missText = string.Empty;
	string expText = string.Empty;
	bool  isDeath = false;

	object currentArea;

	public DbObject takedInventoryItem;

	CharacterData _model;

	/// <summary>
	/// Configures CharacterData on first access. Members that read _model directly rely on this
	/// getter having run already, which Awake ensures through model.current_weapon.
	/// </summary>
	public CharacterData model
	{
		get
		{
			if (_model == null)
			{
				_model = GetComponent<CharacterData>().configurate();
			}

			return _model;
		}
	}

	public Talker talker;

	CharacterEffectsManager effectsManager;

	/// <summary>
	/// Counts consecutive zero-damage hits; any real damage resets it to 0.
	/// </summary>
	int enemyMissedCounter = 0;

	/// <summary>
	/// False only when the local y is above -21240 and the floor is "Home" or has a positive number
	/// after its first six characters, e.g. "floor_50" gives 50 and so false, while "floor_0" gives
	/// true. Any other floor name must carry an integer from index 6, or int.Parse throws. hunge
	/// uses the same test.
	/// </summary>
	public bool IsLockHP
	{
		get
		{
			if (this.transform.localPosition.y > -21240f)
			{
				if (_model.floor_name == "Home" || int.Parse(_model.floor_name.Substring(6)) > 0)
				{
					return false;
				}
			}

			return true;
		}
	}

	public bool firstRoomFlag = false;

	// singleton
	static Character _instance;

	/// <summary>
	/// Finds the GameObject named "Character" on first call and caches its component; returns null
	/// while no such object exists.
	/// </summary>
	public static Character getInstance()
	{
		if (_instance == null)
		{	
			if(GameObject.Find("Character") != null)
			{
				_instance = GameObject.Find("Character").GetComponent<Character>();	 
			}	
		}

		return _instance;
	}

	/// <summary>
	/// Reports only the cached reference and never triggers the lookup in getInstance.
	/// </summary>
	public static bool IsNull
	{
		get
		{
			return _instance == null;
		}
	}
	
	public EventSounds eventSounds;

	ActionState state;

	public ActionState State
	{
		get
		{
			return this.state;
		}
		set
		{
			this.state = value;
		}
	}

	/// <summary>
	/// animationGraphix must be found before weaponsControl.configurate uses it, and touching model
	/// here creates _model for the methods that use it directly. Listeners are added before the
	/// final post, so this object's own checkStats runs once and can trigger death at once if
	/// health is already zero.
	/// </summary>
	void Awake()
	{
		animationGraphix = transform.FindChild("main").GetComponent<BaseSkeletonAnimation>();
		weaponsControl = gameObject.GetComponent<WeaponsControl>();
		weaponsControl.configurate(animationGraphix, model.current_weapon);

		fightingManager = gameObject.GetComponent<FightingManager>();
		fightingManager.configurate();

		pathfinder = GetComponent<Pathfinder>();
		pathfinder.checkFlipX += checkFlipX;
		pathfinder.checkYDirection += this.checkYDirection;
		pathfinder.onMovingEnded += this.onMovingEnded;
		pathfinder.checkFloorAndWaypoint += checkFloorAndWaypoint;
		pathfinder.moveSpeed = model.moveSpeed;

		talker = GetComponent<Talker>();
		effectsManager = transform.FindChild("effects").GetComponent<CharacterEffectsManager>();
		eventSounds = GetComponent<EventSounds>();

		addListeners();

		NotificationCenter.getI.postNotification("updateCharacterStats", this);
	}

	void Start()
	{
		if (SettingsManager.getI.passivePerk == "PASSIVE_PERK_10")
		{
			eventSounds.ReceiveEvent("gameplay_PASSIVE_PERK_10");
		}
		else
		{
			eventSounds.ReceiveEvent("gameplay");
		}

		changeState("idle");

		// Characters starting in a "left" room face flipped.
		if (model.room_name.Contains("left"))
		{
			animationGraphix.changeFlipX(true);
		}

		GetComponent<BoxCollider>().enabled = true;

		checkShadowMasks();
		// The connected shadow animation starts hidden; shadowToBig shows it again when an enemy
		// room is entered.
		animationGraphix.connectedAnimation.gameObject.SetActive(false);
		
		weaponsControl.changeAttachmentWeapon(null, true);
		animationGraphix.getSkeletonAnimation().Reset();

		if (PlayerPrefs.GetString("doctor_wear_taked") == "True")
		{
			animationGraphix.changeSkin("med");
		}
	}

	void CheckPlayer()
	{
		if(AreaObjects.IsIncludeEnemy(model.room_name, model.floor_name))
		{
			Debug.Log("near enemy");
			showWeapon();
		}
		else
		{
			Debug.Log("empty room");
		}
	}

	/// <summary>
	/// Each notification name maps to one handler here; the FightingManager event is the only entry
	/// point into attack.
	/// </summary>
	void addListeners()
	{
		NotificationCenter.getI.addCallback("areaClicked", goToRoom);
		NotificationCenter.getI.addCallback("enemyInRoom", enemyInRoom);
		NotificationCenter.getI.addCallback("noEnemyInRoom", noEnemyInRoom);
		NotificationCenter.getI.addCallback("hungerIteration", hungeIteration);
		NotificationCenter.getI.addCallback("liftIteration", liftIteration);
		NotificationCenter.getI.addCallback("weaponChangedByChanger", weaponChangedByChanger);
		NotificationCenter.getI.addCallback("updateCharacterStats", checkStats);
		NotificationCenter.getI.addCallback("clickedLockedRoom", lockedRoomClicked);
		NotificationCenter.getI.addCallback("gameplaySpeedChanged", gameplaySpeedChanged);
		NotificationCenter.getI.addCallback("newExperienceLevel", newLevelText);
		
		fightingManager.attackEnemyNow_evnt += attack;
	}

    /// <summary>
    /// Click debounce: goToRoom sets this and clears it 0.7 s later through Invoke.
    /// </summary>
    public bool isMovingDelayNow = false;

    void movingDelayIsOver()
    {
        isMovingDelayNow = false;
    }
	
	/// <summary>
	/// Passes through lock and debounce gates, then takes one of two paths. During a fight it does
	/// not pathfind: it stores the target in pathfinder.currentArea, turns around and posts the
	/// run-away notifications, and the real move happens later through afterAttacked. Otherwise it
	/// asks the Pathfinder for a route and starts walking. The debounce is started before the
	/// PASSIVE_PERK_1 check, so a click blocked by that perk still opens the 0.7 s window.
	/// </summary>
	public void goToRoom(object inArea)
	{
		if (isLockedForMoving)
		{
			return;			
		} 
        if (isMovingDelayNow)
        {
            return;
        }

        isMovingDelayNow = true;
        Invoke("movingDelayIsOver", 0.7f);

        if (SettingsManager.getI.passivePerk == "PASSIVE_PERK_1" && fightingManager.fightingIsBegin)
        {
        	return;
        }
        clearShadowMasks();

		if (fightingManager.fightingIsBegin)
		{
			Debug.Log("go away");
			isGoAway = true;
			NotificationCenter.getI.postNotification("removeEnemyUI", this);

			isLockedForMoving = true;
			IsReadyForAttack = false;
			pathfinder.currentArea = inArea;

			NotificationCenter.getI.postNotification("heroWantToRunFromEnemy", this);
			NotificationCenter.getI.postNotification("heroAttackIsEnded", this);

			// Flipping the current facing makes the hero turn away from the enemy.
			animationGraphix.changeFlipX(!animationGraphix.isFlippedX);

			NotificationCenter.getI.postNotification("showBagButton", this);

			return;
		}

		GameObject area = inArea as GameObject;

		// When no route is found, the only lasting effects are the cleared masks and the started
		// debounce.
		if (!pathfinder.findPath(inArea))
		{
			return;
		}
		
		walk();
		Debug.Log("go to room " + area.name);
		isNearEnemy = false;

		if (currentGlobalTrack == "fighting")
		{
			if (SettingsManager.getI.passivePerk == "PASSIVE_PERK_10")
			{
				eventSounds.ReceiveEvent("gameplay_PASSIVE_PERK_10");
			}
			else
			{
				eventSounds.ReceiveEvent("gameplay");
			}

			currentGlobalTrack = "gameplay";
		}

		NotificationCenter.getI.postNotification("hideWeaponsChanger", this);

		string trigger = string.Empty;

		// The checks run in this order, so later matches win: a room name containing both "left"
		// and "Home" gives "home_trigger".
		if (model.room_name.Contains("left")) trigger = "left_trigger";
		if (model.room_name.Contains("right")) trigger = "right_trigger";
		if (model.room_name.Contains("Home")) trigger = "home_trigger";
		
		if (trigger != string.Empty)
		{
			// Trigger objects are found under the grandparent transform, then the current floor,
			// then the trigger name; the door opens only if the character is inside that trigger.
			RoomTrigger roomTrigger = transform.parent.parent.FindChild(model.floor_name).FindChild(trigger).GetComponent<RoomTrigger>();
			
			if (roomTrigger.charIsHere)
			{
				roomTrigger.openDoor();
			}
		}

		NotificationCenter.getI.postNotification("charactersStartMoving", this);
	}

	/// <summary>
	/// Runs one second after a hit taken while running away. goToRoom takes the normal walking path
	/// only if fightingIsBegin is false by then.
	/// </summary>
	void heroCanGoAfterRunningFromEnemies()
	{
		isLockedForMoving = false;

		goToRoom(pathfinder.currentArea);

		pathfinder.currentArea = null;
	}

	public void checkFlipX(bool newFlipX)
	{
		if (newFlipX != animationGraphix.isFlippedX)
		{
			animationGraphix.changeFlipX(newFlipX);
		}
	}

	/// <summary>
	/// Maps 0, 1 and -1 to flat, upward and downward walking. Any other value leaves the name
	/// empty, and Enum.Parse in changeState rejects that. The current animation name is compared
	/// first so repeated callbacks do not restart the same walk.
	/// </summary>
	private void checkYDirection(int directionY)
	{
		string newAnimName = string.Empty;
		
		switch (directionY)
		{
		case 0:
			newAnimName = "walk";
			break;
		case 1:
			newAnimName = "walk_stairs_up";
			break;
		case -1:
			newAnimName = "walk_stairs_down";
			break;
		}
		
		if (newAnimName != animationGraphix.skeletonAnimation.AnimationName)
		{
			changeState(newAnimName);
		}
	}

	/// <summary>
	/// Expects the "floorName" and "roomName" keys from the Pathfinder; reaching "floor_50" reports
	/// the achievement each time this is called there.
	/// </summary>
	void checkFloorAndWaypoint(Dictionary<string, string> floorWaypointInfo)
	{
		_model.floor_name = floorWaypointInfo["floorName"];
		_model.room_name = floorWaypointInfo["roomName"];
	
		if (_model.floor_name == "floor_50")
		{
			AchievementsManager.getI.achievementUnlocked("achievement_35");
		}
	}

	/// <summary>
	/// Runs when the Pathfinder finishes a route. The movement lock stays on during a fight, so
	/// only afterAttacked or the fight's end frees it.
	/// </summary>
	public void onMovingEnded(Pathfinder pathfinder = null)
	{
		this.pathfinder.isMoving = false;

		if (!fightingManager.fightingIsBegin)
		{
			isLockedForMoving = false;
		}

		// Bosses are excluded, so only ordinary enemies may get a first strike on arrival.
		if(isNearEnemy && !isNearBoss)
		{
			fightingManager.checkEnemiesAttackFirst();
		}

		// Near an enemy, this idle call draws the weapon instead of playing idle; see changeState.
		changeState("idle");

		checkShadowMasks();

		NotificationCenter.getI.postNotification("characterComesToRoom", this);

		string trigger = string.Empty;

		// Uses the same trigger selection as goToRoom; the door is closed first and the trigger is
		// then told the character has entered.
		if (model.room_name.Contains("left")) trigger = "left_trigger";
		if (model.room_name.Contains("right")) trigger = "right_trigger";
		if (model.room_name.Contains("Home")) trigger = "home_trigger";

		if (trigger != string.Empty)
		{
			transform.parent.parent.FindChild(model.floor_name).FindChild(trigger).GetComponent<RoomTrigger>().closeDoor(false);
		}
		
		if (trigger != string.Empty)
		{
			transform.parent.parent.FindChild(model.floor_name).FindChild(trigger).GetComponent<RoomTrigger>().triggerEntered();
		}

		if (model.room_name.Contains("center")) trigger = "hall_trigger";

		// Center rooms always face unflipped on arrival.
		if (model.room_name.Contains("center"))
		{
			checkFlipX(false);
		}

		NotificationCenter.getI.postNotification("charactersEndMoving", this);
	}

	/// <summary>
	/// Deactivates every child of "shadow_masks"; checkShadowMasks then turns at most one back on.
	/// </summary>
	public void clearShadowMasks()
	{
		for (int i = 0; i < transform.FindChild("shadow_masks").childCount; i++)
		{
			transform.FindChild("shadow_masks").GetChild(i).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Chooses a mask from the name of the current waypoint's parent; if that name has none of the
	/// three words, every mask stays off.
	/// </summary>
	void checkShadowMasks()
	{
		clearShadowMasks();

		if (pathfinder.currentWayPoint.transform.parent.name.Contains("left"))
		{
			transform.FindChild("shadow_masks").FindChild("left_room_mask").gameObject.SetActive(true);
		}
		else if (pathfinder.currentWayPoint.transform.parent.name.Contains("right"))
		{
			transform.FindChild("shadow_masks").FindChild("right_room_mask").gameObject.SetActive(true);
		}
		else if (pathfinder.currentWayPoint.transform.parent.name.Contains("center"))
		{
			transform.FindChild("shadow_masks").FindChild("center_room_mask").gameObject.SetActive(true);
		}
	}
	
	public void setCurrentWayPoint(GameObject inPoint)
	{
		pathfinder.currentWayPoint = inPoint;
	}
	
	public void walk()
	{
		changeState("walk");
	}

	/// <summary>
	/// Central state switch. It returns at once after death. It parses stateName into State, which
	/// is case sensitive and throws for unknown names, and builds partName, the animation to play:
	/// weapon-prefixed for hit, hurt and armed idle. Hit, hurt and the two death states play once;
	/// the rest loop. currentState records partName afterward.
	/// </summary>
	public void changeState(string stateName, bool isHard_in = false)
	{
		if (isDeath)
		{
			return;
		}

		bool isLooped = true;
		string partName = stateName;
		string weaponPrefix = string.Empty;

		State = (ActionState)System.Enum.Parse(typeof(ActionState), stateName);
		switch (State)
		{
			case ActionState.idle:
				eventSounds.ReceiveEvent("hero_idle");

				if (isNearEnemy)
				{
					// If the weapon is not out, this starts a draw and returns without playing
					// anything; weaponIsChanged later sets IsReadyForAttack and calls idle again,
					// which then plays "<type>_idle".
					if (!IsReadyForAttack)
					{
						changeWeapon(weaponsControl.currentWeaponName);
						return;
					}

					if (!IsReadyForAttack)
					{
						weaponsControl.hideWeapon();
					}

					weaponPrefix = weaponsControl.currentWeaponType + "_";
					partName = weaponPrefix + "idle";
				}

				isGoAway = false;
				break;
			case ActionState.walk:
				// All three walk states lower readiness and hide the weapon; the footstep sound
				// starts only when entering that exact state.
				IsReadyForAttack = false;
				weaponsControl.hideWeapon();
				if (currentState !="walk")
				{
					eventSounds.ReceiveEvent("hero_walk");
				}
				break;
			case ActionState.walk_stairs_down:
				IsReadyForAttack = false;
				weaponsControl.hideWeapon();
				if (currentState !="walk_stairs_down")
				{
					eventSounds.ReceiveEvent("hero_walk_down");
				}
				break;
			case ActionState.walk_stairs_up:
				IsReadyForAttack = false;
				weaponsControl.hideWeapon();
				if (currentState !="walk_stairs_up")
				{
					eventSounds.ReceiveEvent("hero_walk_up");
				}
				break;
			case ActionState.hit:
				// The sound is "cold_hit" unless the prefixed animation name lacks "cold"; then
				// the sound takes that name, e.g. weapon type X gives animation "X_hit" and event
				// "hero_X_hit".
				string sound = "cold_" + partName;
				partName = weaponsControl.currentWeaponType + "_" + partName;
				isLooped = false;

				if(!partName.Contains("cold"))
				{
					sound = partName;
				}

				eventSounds.ReceiveEvent("hero_" + sound);
				break;
			case ActionState.hurt:
				// Removing the handler before adding it keeps hurtIsComplete attached at most once
				// when hits come in quick succession. An empty weapon type gives plain "hurt".
				animationGraphix.onAnimationFinished_evnt -= hurtIsComplete;

				if(weaponsControl.currentWeaponType != string.Empty)
				{
					weaponPrefix = weaponsControl.currentWeaponType + "_";
				}

				partName = weaponPrefix + "hurt";
				isLooped = false;

				eventSounds.ReceiveEvent("hero_hurt");

				if (!isDeath)
				{
					animationGraphix.onAnimationFinished_evnt += hurtIsComplete;
				}
				break;
			case ActionState.death_hungry:
				isLooped = false;
				break;
			case ActionState.death_battle:
				isLooped = false;
				break;
		}

		animationGraphix.changeAnimation(partName, isLooped, isHard_in);

		currentState = partName;
	}

	void hurtIsComplete(BaseSkeletonAnimation animationGraphix_in)
	{
		animationGraphix.onAnimationFinished_evnt -= hurtIsComplete;
		changeState("idle");
	}

	/// <summary>
	/// Updates the model first. Near an enemy the weapon is swapped visibly; elsewhere only the
	/// name is stored for the next draw. Unlike changeWeapon, no completion handler is attached
	/// here.
	/// </summary>
	public void weaponChangedByInventory(Dictionary<string, string> itemConfig_in)
	{
		model.useWeapon(itemConfig_in);

		if(isNearEnemy)
		{
			weaponsControl.changeWeapon(itemConfig_in["name"]);
		}
		else
		{
			weaponsControl.currentWeaponName = itemConfig_in["name"];
		}
	}

	public void ClearWeaponOutEvent()
	{
		weaponsControl.onWeaponIsOutComplete_evnt -= weaponIsOut;
	}

	/// <summary>
	/// Near an enemy it subscribes weaponIsChanged so the draw's completion sets readiness and
	/// returns to idle; elsewhere it just records the name.
	/// </summary>
	public void changeWeapon(string weaponName_in)
	{
		model.current_weapon = weaponName_in;

		if(isNearEnemy)
		{
			weaponsControl.changeWeapon(weaponName_in);
			weaponsControl.onWeaponIsChanged_evnt += weaponIsChanged;
		}
		else
		{
			weaponsControl.currentWeaponName = weaponName_in;
		}
	}

	void weaponIsChanged(WeaponsControl weaponsControl_in)
	{
		weaponsControl.onWeaponIsChanged_evnt -= weaponIsChanged;
		IsReadyForAttack = true;
		changeState("idle");
	}

	public bool IsNearEnemy()
	{
		// Refreshes the flag from AreaObjects for the current room and floor.
		isNearEnemy = AreaObjects.IsIncludeEnemy(model.room_name, model.floor_name);
		return isNearEnemy;
	}

	/// <summary>
	/// Called when an enemy room is entered. It restarts the shadow growth, takes the floor name
	/// from the area's parent, and redirects a walk that is heading elsewhere into this room,
	/// clearing the debounce so goToRoom accepts it. A moving hero is locked until arrival. It then
	/// draws the weapon, hands the room's enemies to FightingManager and switches to fight music.
	/// </summary>
	void enemyInRoom(object areaObjects_in)
	{
		if ((DbManager.instance.fetch("settings")[0] as DbObject).getDataValue("tutorial") == "True" && SettingsManager.getI.letMeShowTutorial(2))
		{
			NotificationCenter.getI.postNotification("uiShowTutorialAttack", this);
		}
		StopCoroutine("shadowToSmall");
		StopCoroutine("shadowToBig");
		StartCoroutine("shadowToBig");

		model.floor_name = (((areaObjects_in as AreaObjects).transform.parent).name);

		if(pathfinder.targetWayPoint != ((areaObjects_in as AreaObjects).transform.FindChild("waypoint")) && pathfinder.isMoving)
		{
			Debug.Log("go to enemy room");
            isMovingDelayNow = false;
			goToRoom((areaObjects_in as AreaObjects).gameObject);
		}

		if(pathfinder.isMoving)
		{
			isLockedForMoving = true;
		}
		
		showWeapon();
		NotificationCenter.getI.postNotification("showWeaponsChanger", this);
		fightingManager.currentEnemies = (areaObjects_in as AreaObjects).enemies;

		if (currentGlobalTrack == "gameplay")
		{
			if (SettingsManager.getI.passivePerk == "PASSIVE_PERK_10")
			{
				eventSounds.ReceiveEvent("fighting_PASSIVE_PERK_10");
			}
			else
			{
				eventSounds.ReceiveEvent("fighting");
			}

			currentGlobalTrack = "fighting";
		}

		if (model.room_name.Contains("center"))
		{
			checkFlipX(false);
		}
	}

	/// <summary>
	/// The draw runs only from an idle animation. A walking hero draws on arrival, because
	/// onMovingEnded's idle call sees isNearEnemy.
	/// </summary>
	public void showWeapon()
	{
		isNearEnemy = true;

		if (currentState != null && currentState.Contains("idle"))
		{
			changeWeapon(weaponsControl.currentWeaponName);
		}
	}

	/// <summary>
	/// Attack sequence: the first animation event of the hit animation calls heroAttackMoment,
	/// which posts "HeroAttackMoment" and waits for the animation to finish in attackEnd.
	/// </summary>
	void attack(BaseEnemy enemy_in)
	{
		animationGraphix.onAnimationEvent_evnt += heroAttackMoment;
		changeState("hit");
	}

	void heroAttackMoment(string animEventName_in)
	{
		animationGraphix.onAnimationEvent_evnt -= heroAttackMoment;
		NotificationCenter.getI.postNotification("HeroAttackMoment", this);
		animationGraphix.onAnimationFinished_evnt += attackEnd;
	}

	void attackEnd(BaseSkeletonAnimation anim_in)
	{
		animationGraphix.onAnimationFinished_evnt -= attackEnd;

		// After the fight has ended, the finish is handled by heroAttackIsEnded instead.
		if (fightingManager.fightingIsBegin)
		{
			changeState("idle");
		} 
	}

	/// <summary>
	/// Replaces attackEnd with heroAttackIsEnded, so the next animation finish puts the weapon
	/// away; it also asks for the rooms around the current floor's "room_center" to be checked for
	/// locks.
	/// </summary>
	public void fightingIsEnded()
	{
		fightingManager.fightingIsBegin = false;

		animationGraphix.onAnimationFinished_evnt -= attackEnd;
		animationGraphix.onAnimationFinished_evnt += heroAttackIsEnded;

		NotificationCenter.getI.postNotification("hideWeaponsChanger", this);

		NotificationCenter.getI.postNotification("checkRoomsAroundForLock", transform.parent.parent.FindChild(model.floor_name).FindChild("room_center").gameObject);
		   
	}

	void heroAttackIsEnded(BaseSkeletonAnimation animation_in)
	{
		if (isDeath)
		{
			return;
		}

		animationGraphix.onAnimationFinished_evnt -= attackEnd;
		animationGraphix.onAnimationFinished_evnt -= heroAttackIsEnded;

		NotificationCenter.getI.postNotification("heroAttackIsEnded", this);

		// weaponIsOut then clears readiness and the enemy flag and returns to idle.
		weaponsControl.onWeaponIsOutComplete_evnt += weaponIsOut;
		weaponsControl.outWeapon();

		if (currentGlobalTrack == "fighting")
		{
			if (SettingsManager.getI.passivePerk == "PASSIVE_PERK_10")
			{
				eventSounds.ReceiveEvent("gameplay_PASSIVE_PERK_10");
			}
			else
			{
				eventSounds.ReceiveEvent("gameplay");
			}

			currentGlobalTrack = "gameplay";
		}
	}

	void weaponIsOut(WeaponsControl weaponsControl_in)
	{
		weaponsControl.onWeaponIsOutComplete_evnt -= weaponIsOut;
		IsReadyForAttack = false;
		isNearEnemy = false;
		changeState("idle");
	}

	/// <summary>
	/// Shows the damage text, subtracts damage from health and posts stats, so checkStats may end
	/// the game here. Only a stationary hero reacts: nonzero damage plays blood and hurt, and
	/// afterAttacked runs even on a miss.
	/// </summary>
	public void attacked(float damage_in)
	{
		Debug.Log("attacked");
		addAttackedDamageText(damage_in);
		
		_model.health += damage_in * -1;

		NotificationCenter.getI.postNotification("updateCharacterStats", this);

		if (!isDeath && !pathfinder.isMoving)
		{
			if (damage_in != 0)
			{ 
				effectsManager.playEffect("blood_in_fight_1");
				changeState("hurt");
			}

			afterAttacked();
		}
	}

	public void afterAttacked()
	{
		// pathfinder.currentArea holds a run-away target only when goToRoom's fight branch stored
		// one. A locked target is dropped, with the hero facing flipped in center rooms; otherwise
		// the move is retried after one second.
		if (pathfinder.currentArea != null)
		{
			if ((pathfinder.currentArea as GameObject).GetComponent<AreaClick>().isLocked)
			{	
				if (model.room_name.Contains("center"))
				{
					checkFlipX(true);
				}

				pathfinder.currentArea = null;
			}
			else
			{
				Invoke("heroCanGoAfterRunningFromEnemies", 1f);
			}

			
		}
	}

	void addAttackedDamageText(float damage_in)
	{
		// Prefabs are cached in static fields on BaseEnemy and shared with the enemies.
		if(missText == string.Empty)
		{
			missText = LanguageManager.Instance.GetTextValue("miss");
		}

		if(BaseEnemy.damageTextItem == null)
		{
			BaseEnemy.damageTextItem = Resources.Load("UI/attack/damage_text");
		}
		
		GameObject textObject = Instantiate(BaseEnemy.damageTextItem) as GameObject ;
		tk2dTextMesh damageText = textObject.transform.FindChild("text").GetComponent<tk2dTextMesh>();

		if (damage_in == 0)
		{
			enemyMissedCounter++;
			// Three consecutive misses report the achievement, and each further miss in the same
			// run reports it again.
			if (enemyMissedCounter >= 3)
			{
				AchievementsManager.getI.achievementUnlocked("achievement_29");
			}

			damageText.text = missText;
		}
		else
		{
			enemyMissedCounter = 0;
			// Damage 12.5, for example, shows "-12.5".
			damageText.text = "-" + damage_in.ToString();
		}
		damageText.Commit();
		
		textObject.transform.parent = GameObject.Find("UI").transform;
		textObject.transform.position = transform.position;
		// Rebuilding the vector from x and y sets the local z to 0.
		textObject.transform.localPosition = new Vector3(textObject.transform.localPosition.x, textObject.transform.localPosition.y);
	}

	public void addExperienceText(int experienceNum_in)
	{
		if(expText == string.Empty)
		{
			expText = LanguageManager.Instance.GetTextValue("exp");
		}

		// For example, 30 gives "+30 " followed by the localized word.
		addInfoText("+" + experienceNum_in + " " + expText);
	}

	public void addInfoText(string text_in, bool isPoisoned = false)
	{
		if(BaseEnemy.uiInfoTextPrefab == null)
		{
			BaseEnemy.uiInfoTextPrefab = Resources.Load("UI/ui_pc_info_text");
		}

		GameObject textObject;

		if (isPoisoned)
		{
			// The poison prefab is loaded on every call; only the normal info prefab is cached.
			textObject = Instantiate(Resources.Load("UI/ui_pc_poison_text")) as GameObject ;
		}
		else
		{
			textObject = Instantiate(BaseEnemy.uiInfoTextPrefab) as GameObject ;
		}

		tk2dTextMesh infoText = textObject.transform.FindChild("text").GetComponent<tk2dTextMesh>();
		infoText.text = text_in;
		infoText.Commit();
		
		textObject.transform.parent = GameObject.Find("UI").transform;
		textObject.transform.position = transform.position;
		textObject.transform.localPosition = new Vector3(textObject.transform.localPosition.x, textObject.transform.localPosition.y);
	}

	Object lostItemPrefab;

	public void addLostItemInfo(string identity)
	{
		if (lostItemPrefab == null)
		{
			lostItemPrefab = Resources.Load("UI/lost_item");
		}

		GameObject itemObject = Instantiate(lostItemPrefab) as GameObject ;
		tk2dSprite itemSprite = itemObject.transform.FindChild("item").GetComponent<tk2dSprite>();
		itemSprite.SetSprite(identity);

		itemObject.transform.parent = GameObject.Find("UI").transform;
		itemObject.transform.position = transform.position;
		// The icon appears 40 local units above the character; identity is used as the sprite
		// name.
		itemObject.transform.localPosition = new Vector3(itemObject.transform.localPosition.x, itemObject.transform.localPosition.y + 40);
	}

	/// <summary>
	/// Set when running out of a fight; cleared by the next idle state.
	/// </summary>
	public bool isGoAway = false;

	/// <summary>
	/// Both hunger and lift ticks run hunge, but only hunger ticks post a stats update.
	/// </summary>
	void hungeIteration(object sender_in)
	{
		hunge();
		NotificationCenter.getI.postNotification("updateCharacterStats", this);
	}


	/// <summary>
	/// Advances the perk timer, then skips everything while ACTIVE_PERK_1 reports a numeric state
	/// above 90; that state must be "ready" or an integer string. The factor is 1, or 0.5 with
	/// PASSIVE_PERK_2, and 5 with PASSIVE_PERK_5 when food is zero. Food changes while food
	/// remains, health changes once it is zero. Poison costs 1 health per tick. Every change uses
	/// the same position and floor test as IsLockHP, but the clamps to 0 apply everywhere.
	/// </summary>
	private void hunge()
	{
		PerksManager.getI.characterPathIteration();

		if (SettingsManager.getI.activePerk == "ACTIVE_PERK_1" && PerksManager.getI.getStateOfCurrentActivePerk() != "ready" && System.Convert.ToInt32(PerksManager.getI.getStateOfCurrentActivePerk()) > 90)
		{
			return;
		}

		float hungeFactor = 1;

		if (SettingsManager.getI.passivePerk == "PASSIVE_PERK_2")
		{
			hungeFactor = 0.5f;
		}

		if (_model.food == 0)
		{
			if (SettingsManager.getI.passivePerk == "PASSIVE_PERK_5")
			{
				hungeFactor = 5;
			}

			if (this.transform.localPosition.y > -21240f)
			{
				if (_model.floor_name == "Home" || int.Parse(_model.floor_name.Substring(6)) > 0)
				{
					// For example, with the model's hungeFactor at -1, hungeToHealthFactor at 2
					// and PASSIVE_PERK_5, health changes by -1 × 2 × 5 = -10.
					_model.health += (_model.hungeFactor * _model.hungeToHealthFactor * hungeFactor);
				}
			}

			if (_model.health < 0)
			{
				_model.health = 0;
			}
		}
		else
		{
			if (this.transform.localPosition.y > -21240f)
			{
				if (_model.floor_name == "Home" || int.Parse(_model.floor_name.Substring(6)) > 0)
				{
					_model.food += _model.hungeFactor * hungeFactor;
				}
			}

			if (_model.food < 0)
			{
				_model.food = 0;
			}
		}

		if (_model.isPoison)
		{
			NotificationCenter.getI.postNotification("poisonIteration", this);

			if (this.transform.localPosition.y > -21240f)
			{
				if (_model.floor_name == "Home" || int.Parse(_model.floor_name.Substring(6)) > 0)
				{
					_model.health -= 1f;
				}
			}

			if (_model.health < 0)
			{
				_model.health = 0;
			}
		}
	}

	void liftIteration(object sender_in)
	{
		hunge();
	}

	public void poisoned()
	{
		_model.isPoison = true;
		addInfoText(LanguageManager.Instance.GetTextValue("Poisoned!"), true);
		NotificationCenter.getI.postNotification("updateCharacterStats", this);
	}

	/// <summary>
	/// Any sender that is not a UI_PC_WeaponsChanger is cast to WeaponsChanger; other types give
	/// null here.
	/// </summary>
	void weaponChangedByChanger(object sender_in)
	{
		if (sender_in is UI_PC_WeaponsChanger)
		{
			UI_PC_WeaponsChanger wpChanger_ = sender_in as UI_PC_WeaponsChanger;
			changeWeapon(wpChanger_.currentWeaponName);
		}
		else
		{
			WeaponsChanger wpChanger_ = sender_in as WeaponsChanger;
			changeWeapon(wpChanger_.currentWeaponName);
		}
	}

	/// <summary>
	/// Triggered by every "updateCharacterStats" post; health is clamped to 0 before the scene
	/// change.
	/// </summary>
	void checkStats(object sender_in)
	{
		if(model.health <= 0)
		{
			model.health = 0;
			
			death();
		}
	}

	void death()
	{
		Debug.Log("DEATH: " + model.health);
		// The database is flushed before the "Death" scene load replaces this scene.
		DbManager.instance.flush(Application.isPlaying);
		
		Application.LoadLevel("Death");
	}	

	/// <summary>
	/// Removes itself, then posts "death".
	/// </summary>
	void onDeathAnimationCompleted(BaseSkeletonAnimation animation_in)
	{
		animationGraphix.onAnimationFinished_evnt -= onDeathAnimationCompleted;
		NotificationCenter.getI.postNotification("death", this);
	}

	void lockedRoomClicked(object sender_in)
	{
		AreaClick area = sender_in as AreaClick;
		// Speaks the area's problem text with arguments 4 and true.
		talker.talk(area.problem, 4, true);
	}

	public void eat(string identity_in, bool isPoison)
	{
		Dictionary<string, string> config = InventoryItemsConfigsBase.getI.getConfigForItem(identity_in);
		// The item's "energy" config value must parse as a float.
		float energy = float.Parse(config["energy"].ToString());

		model.food += energy;
		model.removeInventoryItem(identity_in);
		
		GetComponent<EventSounds>().ReceiveEvent("eat");

		// This check reads PerksManager's passive perk. rnd.Next(0, 101) returns 0 to 100, so 25
		// of 101 values pass (about 24.8%); the hero then loses the food's energy in health but is
		// never dropped below 1 here.
		if (PerksManager.getI.passivePerk == "PASSIVE_PERK_2" && rnd.Next(0, 101) < 25)
		{
			_model.health -= energy;
			if (_model.health <= 0)
			{
				_model.health = 1f;
			}

			NotificationCenter.getI.postNotification("updateCharacterStats", this);
			GetComponent<EventSounds>().ReceiveEvent("hero_hurt");
		}

		if (isPoison)
		{
			// The poison penalty has no floor, so the following stats post can trigger death.
			_model.health -= 8f;

			NotificationCenter.getI.postNotification("updateCharacterStats", this);
			GetComponent<EventSounds>().ReceiveEvent("hero_hurt");
		}
	}

	public void useMedical(string identity_in)
	{
		Dictionary<string, string> config = InventoryItemsConfigsBase.getI.getConfigForItem(identity_in);
		
		// The "health" value is converted to an integer; no upper cap is applied here.
		model.health += System.Convert.ToInt32(config["health"]);
		model.removeInventoryItem(identity_in);

		GetComponent<EventSounds>().ReceiveEvent("healthy");
	}

	void gameplaySpeedChanged(object sender_in)
	{
		// The speed switcher's scale is doubled, e.g. 1.5 gives a move speed of 3, and is passed
		// to the Pathfinder.
		model.moveSpeed = (sender_in as UI_PC_SpeedSwitcher).currentGameplaySpeedScale * 2;
		pathfinder.moveSpeed = model.moveSpeed;

	}

	/// <summary>
	/// Shows the shadow and, if its y scale is below 1, snaps it to 0.75 keeping the sign of x,
	/// then grows it 1% per frame until y reaches 1. From 0.75 that takes 29 frames (0.75 × 1.01^29
	/// ≈ 1.0009). A shadow already at full size just stays visible.
	/// </summary>
	IEnumerator shadowToBig()
	{
		animationGraphix.connectedAnimation.gameObject.SetActive(true);

		if (animationGraphix.connectedAnimation.transform.localScale.y < 1)
		{
			float scaleX = animationGraphix.connectedAnimation.transform.localScale.x > 0 ? 0.75f : -0.75f;
			animationGraphix.connectedAnimation.transform.localScale = new Vector3(scaleX, 0.75f, 0.75f);
			while (true)
			{
				animationGraphix.connectedAnimation.transform.localScale = new Vector3(animationGraphix.connectedAnimation.transform.localScale.x * 1.01f,
				                                                                       animationGraphix.connectedAnimation.transform.localScale.y * 1.01f,
				                                                                       animationGraphix.connectedAnimation.transform.localScale.z);
				if (animationGraphix.connectedAnimation.transform.localScale.y >= 1f)
				{
					break;
				}
				yield return Time.deltaTime;
			}
		}
	}	

	void noEnemyInRoom(object sender_in)
	{
		if (isDeath)
		{
			return;
		}
		// Both coroutines are stopped before shrinking starts, so grow and shrink never run
		// together.
		StopCoroutine("shadowToBig");
		StopCoroutine("shadowToSmall");
		StartCoroutine("shadowToSmall"); 

		if ((DbManager.instance.fetch("settings")[0] as DbObject).getDataValue("tutorial") == "True" && SettingsManager.getI.letMeShowTutorial(0))
    	{
    		NotificationCenter.getI.postNotification("uiShowTutorialMarkers", this);
    	}
	}

	/// <summary>
	/// Runs only while the shadow is active. It shrinks 1% per frame until y is at most 0.75, which
	/// is 29 frames from 1, then hides the shadow.
	/// </summary>
	IEnumerator shadowToSmall()
	{
		if (animationGraphix.connectedAnimation.gameObject.activeInHierarchy)
		{
			while (true)
			{
				animationGraphix.connectedAnimation.transform.localScale = new Vector3(animationGraphix.connectedAnimation.transform.localScale.x * 0.99f,
				                                                                       animationGraphix.connectedAnimation.transform.localScale.y * 0.99f,
				                                                                       animationGraphix.connectedAnimation.transform.localScale.z);
				if (animationGraphix.connectedAnimation.transform.localScale.y <= 0.75f)
				{
					break;
				}
				yield return Time.deltaTime;
			}

			animationGraphix.connectedAnimation.gameObject.SetActive(false);
		}
	}

	void newLevelText(object sender_in)
	{
		// The "New level!" text appears one second after the notification.
		Invoke("addNewLevelText", 1f);
	}

	void addNewLevelText()
	{
		addInfoText(LanguageManager.Instance.GetTextValue("New level!"));
	}
}
