/*
 * An enemy that reads its stats from the enemies data by its object name, plays skeleton
 * animations and reports each fight step through NotificationCenter. initialize runs from
 * configurate for a known room, or on the first wake from sleep, and rebuilds a dead body from a
 * saved state string. attacked and attack set waitFor, and the animation callbacks attackMoment
 * and animationEnded read it to post the next notification. Only one pending wait is tracked at a
 * time.
 */
using System;
using UnityEngine;

public class BaseEnemy : BaseInteractiveComponent {
	/// <summary>
	/// Both prefabs are loaded from Resources by showText on first use, then shared by every enemy.
	/// </summary>
	public static UnityEngine.Object damageTextItem = null;
	public static UnityEngine.Object uiInfoTextPrefab = null;

	public string enemyType;
	public float health;
	public float baseHealth;
	public float damage;
	public int experience;
	public float[] zonesPercents;
	public float[] zonesDamageMods;

	public bool isDead;
	public bool isInAttackNow;
	public bool isMissedLastHit;
	public bool toLockHeroAfterDeath;

	public event Action<BaseEnemy> onDeath_evnt;

	public BaseSkeletonAnimation animationGraphix;
	public EventSounds eventSounds;
	protected string deadAnimName = "dead";
	protected Transform clickZoneDead;

	bool isInitialized;
	string waitFor = string.Empty;//what the current animation ends: "attack", "hurt", "death"

	public bool isCanAttackNow {
		get { return !isDead; }
	}

	protected override void Awake() {
		base.Awake();
		// Awake needs a "main" child with a BaseSkeletonAnimation; without it the subscriptions
		// below throw.
		animationGraphix = transform.FindChild("main").GetComponent<BaseSkeletonAnimation>();
		eventSounds = GetComponent<EventSounds>();
		clickZoneDead = transform.FindChild("click_zone_dead");
		animationGraphix.onAnimationEvent_evnt += attackMoment;
		animationGraphix.onAnimationFinished_evnt += animationEnded;
	}

	public override void configurate(DbObject dbObject_in, bool isKnownRoom) {
		base.configurate(dbObject_in, isKnownRoom);

		// For an unknown room, initialize is left to the first sleep(false).
		if (isKnownRoom)
			initialize();
	}

	protected void initialize() {
		isInitialized = true;

		DbObject data = EnemiesManager.getI.getEnemyDataByName(this.name);
		enemyType = data.getDataValue("enemy_type");
		// InvariantCulture makes "12.5" parse the same on any device locale; health and baseHealth
		// start equal.
		baseHealth = health = float.Parse(data.getDataValue("health"), System.Globalization.CultureInfo.InvariantCulture);
		damage = float.Parse(data.getDataValue("damage"), System.Globalization.CultureInfo.InvariantCulture);
		experience = Convert.ToInt32(data.getDataValue("experience"));
		// A value such as "50;30;20" becomes {50, 30, 20}; an empty piece makes float.Parse throw.
		zonesPercents = Array.ConvertAll(data.getDataValue("zones_percents").Split(';'), s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture));
		zonesDamageMods = Array.ConvertAll(data.getDataValue("zones_damage_mods").Split(';'), s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture));

		if (state.StartsWith("dead")) {
			isDead = true;
			switchClickZone(clickZoneDead);
			animationGraphix.getSkeletonAnimation().loop = false;
			animationGraphix.getSkeletonAnimation().AnimationName = deadAnimName;
			// The death pose is set directly, with no waitFor, so restoring a body posts nothing
			// and does not unlock the hero.
			animationGraphix.getSkeletonAnimation().skeleton.Time = 1;
			// Only "dead_not_used" (killed, drop not yet taken) stays active, so action can still
			// give the drop.
			isActive = state.StartsWith("dead_not_used");
			if (!isActive)
				nonActive();
			checkClickZone(false);
		} else {
			checkClickZone(true);
			changeState("idle", true);
		}
	}

	public override void sleep(bool isSleep_in) {
		// isInitialized makes this happen on the first wake only.
		if (!isSleep_in && !isInitialized)
			configurate(dbObj, true);

		base.sleep(isSleep_in);
	}

	public override void action() {
		if (!isChecked || !isActive)
			return;

		if (!isDead) {
			// While a fight iteration runs, clicks on a living enemy are ignored.
			if (!Character.getInstance().fightingManager.fightingIterationIsInProgress)
				NotificationCenter.getI.postNotification("showZonesAttackUI", this);
			return;
		}

		GetComponent<DropGenerator>().getDrop("NOTHING");
		isActive = false;
		// "dead_not_used" becomes "dead", so a reload restores the body inactive and no second
		// drop is given.
		state = state.Replace("_not_used", string.Empty);
		clickZone.cursorState = "arrow";
		nonActive();
	}

	public void attacked(float damage_in) {
		// Exactly 0 counts as a miss, and the damage step ends at once because no hurt animation
		// plays.
		if (damage_in == 0) {
			showText(ref damageTextItem, "UI/attack/damage_text", LanguageManager.Instance.GetTextValue("miss"));
			NotificationCenter.getI.postNotification("EnemyGetDamageIsEnded", this);
			return;
		}

		// With health 10, a hit of 4 shows "-4" and leaves 6 with a hurt animation; a hit of 12
		// clamps health to 0 and calls death.
		showText(ref damageTextItem, "UI/attack/damage_text", "-" + damage_in);
		health -= damage_in;

		if (health <= 0) {
			health = 0;
			death();
			return;
		}

		eventSounds.ReceiveEvent(enemyType + "_hurt");
		changeState("hurt", true);
		waitFor = "hurt";
	}

	/// <summary>
	/// With isNative false a subclass plays its own animation, but waitFor still arms attackMoment.
	/// </summary>
	public virtual void attack(bool isNative = true) {
		if (isNative) {
			changeState("hit", true);
			eventSounds.ReceiveEvent(enemyType + "_hit");
		}
		waitFor = "attack";
	}

	void attackMoment(string animEventName_in) {
		// Only the first animation event after attack counts; later events in the same animation
		// are ignored.
		if (waitFor != "attack")
			return;

		waitFor = "attack_moment";
		NotificationCenter.getI.postNotification("EnemyAttackMoment", this);
	}

	void animationEnded(BaseSkeletonAnimation animation_in) {
		// waitFor is cleared before posting, so a handler that starts a new attack or hurt keeps
		// its new wait; an ended "death" unlocks the hero unless toLockHeroAfterDeath is set.
		string ended = waitFor;
		waitFor = string.Empty;

		if (ended == "hurt")
			NotificationCenter.getI.postNotification("EnemyGetDamageIsEnded", this);
		else if (ended == "death" && !toLockHeroAfterDeath)
			Character.getInstance().isLockedForMoving = false;
		else if (ended == "attack_moment")
			onAttackComplete(animation_in);
	}

	/// <summary>
	/// Subclasses can override this to end the attack iteration later.
	/// </summary>
	public virtual void onAttackComplete(BaseSkeletonAnimation animation_in) {
		NotificationCenter.getI.postNotification("enemyAttackIterationIsOver", this);
	}

	public void endAttackItaration() {}

	public void idle() {
		changeState("idle", false);
	}

	protected virtual void death() {
		isDead = true;
		// initialize reads this state back to rebuild the body.
		state = "dead_not_used";
		eventSounds.ReceiveEvent(enemyType + "_death");
		changeState(deadAnimName, true);
		waitFor = "death";
		checkClickZone(false);
		switchClickZone(clickZoneDead);

		ExperienceManager.getI.addExperience(experience);

		if (onDeath_evnt != null)
			onDeath_evnt(this);

		NotificationCenter.getI.postNotification("EnemyDeathInFight", this);
	}

	protected void changeState(string animationName_in, bool isHard_in) {
		// Only "idle" loops.
		animationGraphix.changeAnimation(animationName_in, animationName_in == "idle", isHard_in);
	}

	protected void checkClickZone(bool isAlive_in) {
		// A living enemy shows the "attack" cursor, a dead one "hand".
		clickZone.cursorState = isAlive_in ? "attack" : "hand";
	}

	protected void switchClickZone(Transform zone_in) {
		// The marker's local position and scale become the collider's center and size, so a scale
		// of (2, 1, 1) gives a 2×1×1 box.
		BoxCollider box = GetComponent<BoxCollider>();
		box.center = zone_in.localPosition;
		box.size = zone_in.localScale;
	}

	public void addInfoText(string text_in) {
		showText(ref uiInfoTextPrefab, "UI/ui_pc_info_text", text_in);
	}

	void showText(ref UnityEngine.Object prefab_in, string path_in, string text_in) {
		// Passed by ref so that the static cache field is filled once.
		if (prefab_in == null)
			prefab_in = Resources.Load(path_in);

		GameObject textObject = Instantiate(prefab_in) as GameObject;
		tk2dTextMesh text = textObject.transform.FindChild("text").GetComponent<tk2dTextMesh>();
		text.text = text_in;
		text.Commit();

		// The text is parented under the "UI" object at the enemy's world position.
		textObject.transform.parent = GameObject.Find("UI").transform;
		textObject.transform.position = transform.position;
	}
}
