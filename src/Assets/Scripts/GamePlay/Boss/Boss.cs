/*
 * Runs a boss fight as an integer state machine driven by two kinds of input: taps on three click
 * areas, which send the character walking to a waypoint, and BossTrigger events fired when the
 * character reaches the left, right or center waypoint. The first left trigger in state 0 starts
 * the fight by scrolling the camera and playing the appearance animations. Each click moves the
 * state forward, and the following arrival plays a hit, hurt, death or player-death sequence.
 * Delayed steps are chained through Invoke, and Spine Complete callbacks return the parts to idle.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using Spine;

public class Boss :MonoBehaviour
{
	/// <summary>
	/// Only these two states are named; every other state is a plain integer in the switches below.
	/// </summary>
	private enum BossState{
		start = 0,
		death = 8
	}

	public SkeletonAnimation head;
	public SkeletonAnimation leftPart;
	public SkeletonAnimation centerPart;
	public SkeletonAnimation centerTwoPart;

	public tk2dUIItem leftClickArea;
	public tk2dUIItem rightClickArea;
	public tk2dUIItem centerClickArea;

	public BossTrigger leftTrigger;
	public BossTrigger rightTrigger;
	public BossTrigger centerTrigger;

	public EventSounds evntSounds;

	/// <summary>
	/// Path to victory: 1 →(center) 2 →3 →(left) 4 →(center) 5 →(right) 6 →(center) 7 →(right) 8.
	/// Choices that set -1 lead to the character's death.
	/// </summary>
	int state = (int) BossState.start;
	LevelViewer levelViewer;

	private int State {
		get { return state; }
		// The door is re-evaluated on every assignment, so it is active only while the state is 8
		// and goes inactive again on any later assignment.
		set {
			if (dourFromBoss != null)
				dourFromBoss.isActive = (value == (int) BossState.death); // if death state active, set door as active
			state = value;
		}
	}

	public BaseInteractiveComponent dourFromBoss;


	void Start ()
	{
		// Handlers are subscribed here, so triggers or clicks that fire before Start runs are not
		// handled.
		levelViewer = GameObject.Find ("LevelViewer").GetComponent<LevelViewer> ();
		leftTrigger.onCharHere_evnt += onCharCameToLeftTrigger;
		rightTrigger.onCharHere_evnt += onCharCameToRightTrigger;
		centerTrigger.onCharHere_evnt += onCharCameToCenterTrigger;

		leftClickArea.OnUp += onLeftClickArea;
		rightClickArea.OnUp += onRightClickArea;
		centerClickArea.OnUp += onCenterClickArea;
	}

	/// <summary>
	/// Puts the fight back at state 1 with only the center choice offered; restart uses it after a
	/// player death.
	/// </summary>
	void defaultConfiguration(){
		State = (int) BossState.start + 1;

		leftClickArea.gameObject.SetActive (false);
		centerClickArea.gameObject.SetActive (true);
		rightClickArea.gameObject.SetActive (false);


		// Places the character at the left waypoint and sets it as the pathfinder's current point,
		// so the next findPath begins there.
		Character.getInstance ().transform.position = transform.transform.FindChild ("left_waypoint").position;
		Character.getInstance ().pathfinder.currentWayPoint = transform.FindChild ("left_waypoint").gameObject;
	}

	void onCharCameToLeftTrigger (BossTrigger targetTrigger)
	{
		switch (State) {

		// init boss
		case (int) BossState.start:
			defaultConfiguration ();
			charHere ();
			break;
		// hit head
		case 4:
			headHit ();
			centerClickArea.gameObject.SetActive (true);
			break;
		// hit left and die
		case -1:
			leftHit ();
			// Delay lets the left-part hit animation play before the character dies.
			Invoke ("charDeath", 0.5f);
			break;
		}
	}

	void onCharCameToRightTrigger (BossTrigger targetTrigger)
	{
		// At -1 the character reached the right side from state 3 and dies at once. At 6 and 8 the
		// character attacks the boss.
		switch (State) {
		// hit head and die
		case -1:
			headHit ();
			charDeath ();
			break;
		// hit left
		case 6:
			leftHit ();
			charAttack ();
			break;
		// hit all
		case (int) BossState.death:
			charAttack ();
			break;
		}
	}

	void onCharCameToCenterTrigger (BossTrigger targetTrigger)
	{
		Debug.Log (State);
		// The center arrival handles states 2, 5 and 7. State 2 advances to 3, while 5 and 7 only
		// re-offer the left and right choices that their click handlers expect.
		switch (State) {
			// boss found. Show boss choices
		case 2:
			State = 3;
			leftClickArea.gameObject.SetActive (true);
			rightClickArea.gameObject.SetActive (true);
			break;
			// restore choices
		case 5:
			leftClickArea.gameObject.SetActive (true);
			rightClickArea.gameObject.SetActive (true);
			break;
		case 7:
			leftClickArea.gameObject.SetActive (true);
			rightClickArea.gameObject.SetActive (true);
			break;

		}
	}

	/// <summary>
	/// The state is already 1 before the camera scroll ends, so the center click is handled during
	/// the scroll.
	/// </summary>
	void charHere ()
	{
		GameObject.Find("clouds").SetActive(false);
		State = (int) BossState.start + 1;
		StartCoroutine ("moveCameraToBoss");
	}

	IEnumerator moveCameraToBoss ()
	{
		for (;;) {
			// Scrolls at 1000 units per second, about 16.7 units per frame at 60 fps, until levelX
			// passes -1086.
			levelViewer.levelX -= 1000f * Time.deltaTime;
			Debug.Log (levelViewer.levelX);
			if (levelViewer.levelX < -1086f) {
				break;
			}
			// Yielding a plain value makes the coroutine resume on the next frame.
			yield return Time.deltaTime;
		}

		cameraMovedIn ();
	}

	void cameraMovedIn ()
	{
		evntSounds.ReceiveEvent ("boss_appearance");
		Character.getInstance().eventSounds.ReceiveEvent("fighting");
		// Moves the boss 2 units along z on every call, and restart calls this again.
		transform.position = transform.position + new Vector3 (0, 0, -2);
		transform.FindChild ("unknown").gameObject.SetActive (false);
		leftPart.gameObject.SetActive (true);
		leftPart.AnimationName = "appearance";
		head.Reset ();
		head.initialSkinName = "2_heads";
		head.AnimationName = "appearance";
		// Reset is called again after the skin and animation change so the skeleton picks them up.
		head.Reset ();

		// These Complete handlers are not removed, so head and left part return to idle looping
		// after any animation ends.
		leftPart.state.Complete += leftPartIdle;
		head.state.Complete += headIdle;
	}

	void headIdle (AnimationState state, int trackIndex, int loop)
	{
		head.loop = true;
		head.AnimationName = "idle";
		head.Reset ();
		evntSounds.ReceiveEvent ("boss_idle");
	}

	void leftPartIdle (AnimationState state, int trackIndex, int loop)
	{
		leftPart.loop = true;
		leftPart.AnimationName = "idle";
		leftPart.Reset ();
	}

	void onLeftClickArea ()
	{
		// Left choice: from 3 the fight advances to 4. From 5 or 7 the state becomes -1, and the
		// character dies on arrival.
		switch (State) {
		case 3:
			// Movement is unlocked only while the scripted path is started, then locked again.
			Character.getInstance().isLockedForMoving = false;
			State = 4;
			Character.getInstance().pathfinder.findPath( null,transform.FindChild ("left_waypoint").gameObject);
			Character.getInstance().walk ();
			leftClickArea.gameObject.SetActive (false);
			rightClickArea.gameObject.SetActive (false);
			Character.getInstance().isLockedForMoving = true;
			break;
		case 5:
			State = -1;
			Character.getInstance().isLockedForMoving = false;
			Character.getInstance().pathfinder.findPath( null,transform.FindChild ("left_waypoint").gameObject);
			Character.getInstance().walk ();
			leftClickArea.gameObject.SetActive (false);
			rightClickArea.gameObject.SetActive (false);
			Character.getInstance().isLockedForMoving = true;
			break;
		case 7:
			State = -1;
			Character.getInstance().isLockedForMoving = false;
			Character.getInstance().pathfinder.findPath( null,transform.FindChild ("left_waypoint").gameObject);
			Character.getInstance().walk ();
			leftClickArea.gameObject.SetActive (false);
			rightClickArea.gameObject.SetActive (false);
			Character.getInstance().isLockedForMoving = true;
			break;
		}
	}

	void onRightClickArea ()
	{
		// Right choice: from 3 it leads to death, from 5 to the hurt attack in state 6, and from 7
		// to state 8, the killing blow.
		switch (State) {
		case 3:
			Character.getInstance().isLockedForMoving = false;
			State = -1;
			Character.getInstance().pathfinder.findPath( null,transform.FindChild ("right_waypoint").gameObject);
			Character.getInstance().walk ();
			leftClickArea.gameObject.SetActive (false);
			rightClickArea.gameObject.SetActive (false);
			Character.getInstance().isLockedForMoving = true;
			break;
		case 5:
			Character.getInstance().isLockedForMoving = false;
			State = 6;
			Character.getInstance().pathfinder.findPath( null,transform.FindChild ("right_waypoint").gameObject);
			Character.getInstance().walk ();
			leftClickArea.gameObject.SetActive (false);
			rightClickArea.gameObject.SetActive (false);
			Character.getInstance().isLockedForMoving = true;
			break;
		case 7:
			Character.getInstance().isLockedForMoving = false;
			State = (int) BossState.death;
			Character.getInstance().pathfinder.findPath( null,transform.FindChild ("right_waypoint").gameObject);
			Character.getInstance().walk ();
			leftClickArea.gameObject.SetActive (false);
			rightClickArea.gameObject.SetActive (false);
			Character.getInstance().isLockedForMoving = true;
			break;
		}
	}

	void onCenterClickArea ()
	{
		// Center choice advances 1→2, 4→5 and 6→7, then hides itself until an arrival or
		// afterAttack shows it again.
		switch (State) {
			// not boss
		case 1:
			Character.getInstance().isLockedForMoving = false;
			State = 2;
			Character.getInstance().pathfinder.findPath( null,transform.FindChild ("center_waypoint").gameObject);
			Character.getInstance().walk ();
			centerClickArea.gameObject.SetActive (false);
			Character.getInstance().isLockedForMoving = true;
			break;
			// Hit head
		case 4:
			Character.getInstance().isLockedForMoving = false;
			State = 5;
			Character.getInstance().pathfinder.findPath( null,transform.FindChild ("center_waypoint").gameObject);
			Character.getInstance().walk ();
			centerClickArea.gameObject.SetActive (false);
			Character.getInstance().isLockedForMoving = true;
			break;
		case 6:
			Character.getInstance().isLockedForMoving = false;
			State = 7;
			Character.getInstance().pathfinder.findPath( null,transform.FindChild ("center_waypoint").gameObject);
			Character.getInstance().walk ();
			centerClickArea.gameObject.SetActive (false);
			Character.getInstance().isLockedForMoving = true;
			break;
		}
	}

	void leftHit ()
	{
		// Removing the handler before adding it keeps exactly one subscription if hits repeat.
		leftPart.state.Complete -= onLeftPartAttacked;
		leftPart.loop = false;
		leftPart.AnimationName = "hit";
		leftPart.Reset ();

		leftPart.state.Complete += onLeftPartAttacked;
		evntSounds.ReceiveEvent ("boss_attack_left");
	}

	void onLeftPartAttacked (AnimationState state, int trackIndex, int loopCount)
	{
		// One-shot: it unsubscribes itself so later completions leave the left part alone.
		leftPart.state.Complete -= onLeftPartAttacked;
		leftPart.loop = true;
		leftPart.AnimationName = "idle";
		leftPart.Reset ();
	}

	void headHit ()
	{
		head.state.Complete -= onHeadAttacked;
		head.loop = false;
		head.AnimationName = "hit";
		head.Reset ();

		head.state.Complete += onHeadAttacked;
		evntSounds.ReceiveEvent ("boss_attack_right");
	}

	void onHeadAttacked (AnimationState state, int trackIndex, int loopCount)
	{
		head.state.Complete -= onHeadAttacked;
		head.loop = true;
		head.AnimationName = "idle";
		head.Reset ();
		evntSounds.ReceiveEvent ("boss_idle");
	}

	void charDeath ()
	{
		// Stops the pathfinder's coroutines, which halts any walk in progress before the death
		// animation.
		Character.getInstance().pathfinder.StopAllCoroutines();
		Character.getInstance().changeState("death_battle");
		// Sequence after death: the "unknown" layer appears 1 s later, and the fight restarts
		// after another 1 s.
		Invoke ("showDeathLayer", 1f);
	}

	void showDeathLayer (){
		transform.FindChild ("unknown").gameObject.SetActive (true);
		Invoke ("restart", 1f);
	}

	void restart(){
		// The fight reopens at state 1 without the camera scroll.
		defaultConfiguration ();
		cameraMovedIn ();
		Character.getInstance().changeState("idle");
		Character.getInstance().checkFlipX(false);
	}

	void charAttack ()
	{
		Character.getInstance().isNearBoss = true;
		Character.getInstance().isNearEnemy = true;
		// The hit is delayed 0.5 s after arrival.
		Invoke ("charAttackNow", 0.5f);
	}

	void charAttackNow(){
		Character.getInstance().changeState("hit");

		head.loop = false;
		centerPart.loop = false;
		centerTwoPart.loop = false;

		// The right arrival from 8 triggers the death animations on all four parts. The one from 6
		// plays hurt, and the left part is not changed.
		if (State == (int) BossState.death) {

			head.AnimationName = "death";
			centerPart.AnimationName = "death";
			centerTwoPart.AnimationName = "death";
			leftPart.loop = false;
			leftPart.AnimationName = "death";
			leftPart.Reset ();
			evntSounds.ReceiveEvent ("boss_death");

		} else {
			head.AnimationName = "hurt";
			centerPart.AnimationName = "hurt";
			centerTwoPart.AnimationName = "hurt";
			evntSounds.ReceiveEvent ("boss_hurt");
		}
		head.Reset ();
		centerPart.Reset ();
		centerTwoPart.Reset ();
		// afterAttack runs 1.5 s after the hit starts, giving the hurt or death animation time to
		// play.
		Invoke("afterAttack", 1.5f);
	}

	void afterAttack(){
		if (State == (int) BossState.death) {
			Character.getInstance().isNearEnemy = false;
			Character.getInstance().eventSounds.ReceiveEvent("gameplay");
			Character.getInstance().changeState("idle");
		} else {
			// After the first hurt the head switches to the one-head skin.
			head.initialSkinName = "1_head";
			head.loop = true;
			head.AnimationName = "idle";
			head.Reset ();
			evntSounds.ReceiveEvent ("boss_idle");
			centerPart.loop = true;
			centerPart.AnimationName = "idle";
			centerPart.Reset ();
			centerTwoPart.loop = true;
			centerTwoPart.AnimationName = "idle";
			centerTwoPart.Reset ();

			Character.getInstance().isNearEnemy = false;
			Character.getInstance().changeState("idle");
			// Re-enables the center choice so the fight can continue from state 6.
			centerClickArea.gameObject.SetActive (true);
		}
	}
}
