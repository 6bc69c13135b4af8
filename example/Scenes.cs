// The host's part that Unity's scene and prefab files hold: the objects the scripts look up, built in code (no art, no layout).
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	// The demo build (the host's second argument "demo"): its house also holds DemoLocker and, at Home, DemoEndComponent.
	public static bool demo;

	// Builds the scene that Application.LoadLevel asked for (a space in its name is "_" in the method's); false where the host has none.
	public static bool Load(string level)
	{
		// Only public members are found, so a scene is reachable only as a public static method
		// named like the level; "load_house_scene" invokes load_house_scene(), and a level named
		// "Demo End" would reach Demo_End.
		System.Reflection.MethodInfo build = typeof(Scenes).GetMethod(level.Replace(' ', '_'));
		// The builders take no arguments and are static, hence the null target and null argument
		// list; an unknown level leaves build null and nothing is built.
		build?.Invoke(null, null);
		return build != null;
	}

	// The child at "a/b/c" under root, made where missing.
	public static GameObject Obj(GameObject root, string path)
	{
		// Walks one name per step, creating only what is absent: Obj(root, "a/b") on an empty root
		// makes a and then b under it, and a second call with the same path returns the same b.
		foreach (string n in path.Split('/'))
		{
			Transform t = root.transform.Find(n);
			if (t == null)
			{
				GameObject g = new GameObject(n);
				// Parenting to the current step's object builds the chain downward; a new object
				// is not deactivated here, so it takes its activity from its ancestors.
				g.transform.parent = root.transform;
				t = g.transform;
			}
			// The next name is looked up under the object just found or made, so the loop ends on
			// the last name's object.
			root = t.gameObject;
		}
		return root;
	}

	// The component T of the child at path (path "" is root itself), added where missing.
	public static T C<T>(GameObject root, string path = "") where T : Component
	{
		// Path "" means root itself; any other path goes through Obj, so C also creates missing
		// intermediate objects.
		GameObject g = path == "" ? root : Obj(root, path);
		T c = g.GetComponent<T>();
		// Reusing an existing component makes repeated calls safe: Button(s, "") after
		// C<BoxCollider>(s) yields one tk2dUIItem and one BoxCollider on s, and several helpers
		// rely on this to fetch a component added earlier.
		return c != null ? c : g.AddComponent<T>();
	}

	/// <summary>
	/// A scene's top-level object starts inactive, so its components are all added and wired before
	/// Wake turns the object on.
	/// </summary>
	static GameObject Root(string name)
	{
		GameObject g = new GameObject(name);
		g.SetActive(false);
		// Recorded so that the scene's closing Wake call activates it; a root made but never
		// followed by Wake stays inactive.
		roots.Add(g);
		return g;
	}

	/// <summary>
	/// Roots of the scene being built, kept only until Wake clears them.
	/// </summary>
	static List<GameObject> roots = new List<GameObject>();

	// Activates the roots built so far, as a loaded scene wakes up.
	static void Wake()
	{
		// Activation follows creation order; in load_house_scene that is the camera, LevelViewer,
		// Level, GameData and the rest as they were made.
		foreach (GameObject g in roots) g.SetActive(true);
		// Cleared so the next scene's Wake activates only its own roots.
		roots.Clear();
	}

	static GameObject Prefab(string path)
	{
		// The object's name is the last path segment: "UI/action_icon" gives "action_icon", and
		// "LootItem", with no '/', gives LastIndexOf -1, so Substring(0) keeps the whole name.
		GameObject g = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		// Registered under the full path, so the same short name can appear under different
		// folders.
		Headless.RegisterPrefab(path, g);
		return g;
	}

	// A skeleton that has these animations (the art), each "name:seconds" or "name:seconds:event@time".
	public static SkeletonAnimation Skeleton(GameObject g, string skeletonName, params string[] animations)
	{
		SkeletonAnimation s = C<SkeletonAnimation>(g);
		// Animations are appended to the skeleton data that this component's asset returns, so
		// calling Skeleton twice on one object adds the list twice.
		Spine.SkeletonData data = s.skeletonDataAsset.GetSkeletonData(false);
		data.Name = skeletonName;
		foreach (string a in animations)
		{
			string[] p = a.Split(':');
			Spine.Animation anim = new Spine.Animation(p[0], Num(p[1]));
			// Parts from the third on are events; an entry with only "name:seconds" gets none, and
			// one without a seconds part fails at p[1].
			for (int i = 2; i < p.Length; i++)
				anim.Events.Add(new Spine.Event(Num(p[i].Split('@')[1]), new Spine.EventData(p[i].Split('@')[0])));
			data.Animations.Add(anim);
		}
		return s;
	}

	/// <summary>
	/// Invariant culture makes "0.5" parse as one half whatever the machine's locale; text that is
	/// not a number throws.
	/// </summary>
	static float Num(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }

	static BaseSkeletonAnimation Animated(GameObject g, string skeletonName, params string[] animations)
	{
		// The BaseSkeletonAnimation and the SkeletonAnimation sit on the same object g, and the
		// first is pointed at the second.
		BaseSkeletonAnimation b = C<BaseSkeletonAnimation>(g);
		b.skeletonAnimation = Skeleton(g, skeletonName, animations);
		return b;
	}

	static tk2dUIItem Button(GameObject root, string path) { return C<tk2dUIItem>(root, path); }
	static tk2dTextMesh Text(GameObject root, string path) { return C<tk2dTextMesh>(root, path); }
	static tk2dSprite Sprite(GameObject root, string path) { return C<tk2dSprite>(root, path); }

	/// <summary>
	/// Every connection slot starts empty; Link fills them in pairs, and a slot index at or beyond
	/// the count throws.
	/// </summary>
	static WayPoint Point(GameObject root, string path, float x, float y, int slots)
	{
		WayPoint w = C<WayPoint>(root, path);
		// The position is local to the parent found or made by path, not to root.
		w.transform.localPosition = new Vector3(x, y, 0);
		w.connectedPoints = new GameObject[slots];
		return w;
	}

	/// <summary>
	/// A link is written from both sides, so each waypoint lists the other: after Link(a, 0, b, 1),
	/// a's slot 0 holds b and b's slot 1 holds a.
	/// </summary>
	static void Link(WayPoint a, int slotA, WayPoint b, int slotB)
	{
		a.connectedPoints[slotA] = b.gameObject;
		b.connectedPoints[slotB] = a.gameObject;
	}

	// A room the hero can be in: AreaObjects, AreaClick, a waypoint and the containers its objects go to.
	static WayPoint Room(GameObject room, float x, int slots)
	{
		// This sets y and z to 0 as well, so a room placed elsewhere must have its position set
		// again afterwards, as HomeRoom does.
		room.transform.localPosition = new Vector3(x, 0, 0);
		C<AreaObjects>(room);
		C<BoxCollider>(room);
		C<EventSounds>(room);
		AreaClick click = C<AreaClick>(room);
		click.hoverDetector = Button(room, "hover");
		click.inactiveLayer = Sprite(room, "inactive");
		click.unknownLayer = Sprite(room, "unknown");
		// The hover child of the unknown layer starts hidden.
		Obj(room, "unknown/hover").SetActive(false);
		// One empty container per object type, so lookups of enemies, items or decor in a room
		// find an object even before anything is placed in it.
		foreach (string type in RoomObjectTypes) Obj(room, type);
		// The room's waypoint sits at the room's own origin and gets the given number of link
		// slots.
		return Point(room, "waypoint", 0, 0, slots);
	}

	// The containers that GameData puts room objects in, by their object_storage type.
	public static string[] RoomObjectTypes = { "enemies", "items", "decor" };

	// A RoomTrigger whose box the hero's position enters and leaves (see Headless physics in Program/Triggers).
	static RoomTrigger Trigger(GameObject floor, string name, GameObject room, float width)
	{
		// The trigger is a child of the floor, not of the room, so its local position is in the
		// floor's space.
		RoomTrigger t = C<RoomTrigger>(floor, name);
		t.linkedRoom = room;
		// Copying the room's local position lines the two up only where the room is itself a child
		// of the floor; where the floor is the room, callers reset the trigger to zero.
		t.transform.localPosition = room.transform.localPosition;
		// Triggers compares only x and y with half of this size, so width 600 covers 300 to each
		// side of the centre and the height 150 covers 75 up and down; the large depth leaves z
		// out of play.
		C<BoxCollider>(t.gameObject).size = new Vector3(width, 150, 10000);
		return t;
	}

	static Lift LiftIn(GameObject parent, float x)
	{
		// The lift is always named "lift", so one per parent; a second call reuses and moves the
		// same object.
		GameObject g = Obj(parent, "lift");
		g.transform.localPosition = new Vector3(x, 0, 0);
		Lift lift = C<Lift>(g);
		C<tk2dUIItem>(g);
		C<BoxCollider>(g);
		C<EventSounds>(g);
		lift.clickZone = C<UI_PC_ClickZone>(g);
		// The lift's art gets two half-second animations, open and close.
		lift.graphix = Skeleton(Obj(g, "graphix"), "lift", "open:0.5", "close:0.5");
		lift.brokenImage = Obj(g, "broken");
		// The broken look starts hidden; the hover image is left as made.
		lift.brokenImage.SetActive(false);
		lift.hoverImage = Obj(g, "hover");
		return lift;
	}

	// The object at a path of names from a scene object. A name may be "*" (an active child) or "*:sprite" (an active child
	// showing that sprite, as inventory icons do), and end in "#2" (the third such child).
	public static GameObject Find(string path)
	{
		string[] names = path.Split('/');
		// The first name is resolved by GameObject.Find, so it must be a scene object the engine
		// can find; later names only search direct children.
		GameObject g = GameObject.Find(names[0]);
		// The walk stops as soon as a name matches nothing, and g stays null.
		for (int i = 1; i < names.Length && g != null; i++)
		{
			string[] n = names[i].Split('#');
			// "#2" gives skip 2; a name without '#' gives 0, the first match.
			int skip = n.Length > 1 ? int.Parse(n[1]) : 0;
			GameObject found = null;
			foreach (Transform k in g.transform)
				if ((n[0].StartsWith("*") ? k.gameObject.activeSelf && (n[0].Length == 1 || Shows(k, n[0].Substring(2))) : k.name == n[0]) && skip-- == 0) { found = k.gameObject; break; }
			g = found;
		}
		return g;
	}

	// Unity's ray reaches only an active object whose collider, where it has one, is on.
	public static bool Clickable(GameObject g)
	{
		// A null object yields no collider lookup, and the return then reports false.
		BoxCollider box = g == null ? null : g.GetComponent<BoxCollider>();
		// An object with no BoxCollider counts as clickable when active; one with a disabled
		// collider does not.
		return g != null && g.activeInHierarchy && (box == null || box.enabled);
	}

	static bool Shows(Transform t, string sprite)
	{
		// Checks the object's own sprite and then the sprite of its child named "icon"; either one
		// showing the name is enough.
		foreach (tk2dSprite s in new[] { t.GetComponent<tk2dSprite>(), t.Find("icon") == null ? null : t.Find("icon").GetComponent<tk2dSprite>() })
			if (s != null && s.CurrentSprite != null && s.CurrentSprite.name == sprite) return true;
		return false;
	}

	// Unity's physics for the room (and boss) triggers: OnTriggerEnter/Stay/Exit as the hero's position enters, stays in and leaves their boxes.
	static System.Collections.Generic.HashSet<Transform> entered = new System.Collections.Generic.HashSet<Transform>();
	public static void Triggers()
	{
		// With no Level object in the scene no trigger is checked, and the hero lookup is skipped.
		GameObject level = GameObject.Find("Level");
		Character hero = level == null ? null : Character.getInstance();
		// With no hero, or a hero whose collider is missing or off, every remembered entry is
		// dropped without OnTriggerExit, so the next check starts fresh and sends OnTriggerEnter
		// again.
		if (hero == null || hero.collider == null || !hero.collider.enabled) { entered.Clear(); return; }
		Vector3 p = hero.transform.position;
		// Only direct children of Level are scanned, and on each only the six trigger names below,
		// which include the boss floor's left, center and right triggers.
		foreach (Transform floor in level.transform)
			foreach (string name in new[] { "left_trigger", "right_trigger", "hall_trigger", "home_trigger", "floor_trigger", "center_trigger" })
			{
				Transform t = floor.Find(name);
				BoxCollider box = t == null ? null : t.GetComponent<BoxCollider>();
				// A missing, disabled or inactive trigger is skipped without touching its entry,
				// so if it is inside entered it gets no OnTriggerExit while it is off.
				if (box == null || !box.enabled || !t.gameObject.activeInHierarchy) continue;
				// The box's world centre is the trigger's position plus the collider centre; with
				// the template's right room at x 380 and width 300, a hero at x 500 is 120 away,
				// within 150, so inside.
				Vector3 c = t.position + box.center;
				bool inside = Mathf.Abs(p.x - c.x) <= box.size.x / 2 && Mathf.Abs(p.y - c.y) <= box.size.y / 2;
				// HashSet.Add returns true only the first time, so a trigger gets OnTriggerEnter
				// once and OnTriggerStay on each later frame the hero stays inside.
				if (inside) t.SendMessage(entered.Add(t) ? "OnTriggerEnter" : "OnTriggerStay", hero.collider, SendMessageOptions.DontRequireReceiver);
				else if (entered.Remove(t)) t.SendMessage("OnTriggerExit", hero.collider, SendMessageOptions.DontRequireReceiver);
			}
	}

	// ---- scenes ----

	public static void start()
	{
		// The Test root holds both logos as children.
		Test test = C<Test>(Root("Test"));
		test.publisherLogo = Sprite(test.gameObject, "publisher_logo");
		test.developerLogo = Sprite(test.gameObject, "developer_logo");
		// Both logos start fully transparent and hidden.
		test.publisherLogo.color = test.developerLogo.color = new Color(1, 1, 1, 0);
		test.publisherLogo.gameObject.SetActive(false);
		test.developerLogo.gameObject.SetActive(false);
		Wake();
	}

	/// <summary>
	/// The menu scene is reached through a loader scene that holds only the name of the scene to
	/// load next.
	/// </summary>
	public static void load_main_menu_scene() { Loader("main_menu"); }

	static void Loader(string sceneName)
	{
		// The loader's target scene name is set before Wake activates it.
		C<LoaderOfScenes>(Root("Loader")).sceneName = sceneName;
		Wake();
	}

	public static void main_menu()
	{
		Camera();
		GameObject g = Root("MainMenu");
		// Five buttons sit under one "buttons" object, each named for its action.
		foreach (string b in new[] { "new_game", "continue", "cutscenes", "prefs", "perks" }) Button(g, "buttons/" + b);
		GameObject perk = Obj(g, "perks_menu/perks/perk");
		// The single perk entry gets a sprite, a button and a "chosen" child on the same object,
		// added by path "".
		Button(g, "perks_menu/close"); Sprite(perk, ""); Button(perk, ""); Obj(perk, "chosen");
		GameObject d = Obj(g, "difficulty_menu");
		UI_PC_DifficultyLevelMenu difficulty = C<UI_PC_DifficultyLevelMenu>(d);
		// The four difficulty levels are separate buttons named level_1 to level_4.
		difficulty.levelEasyButton = Button(d, "level_1"); difficulty.levelNormalButton = Button(d, "level_2");
		difficulty.levelHardButton = Button(d, "level_3"); difficulty.levelHardcoreButton = Button(d, "level_4");
		difficulty.closeButton = Button(d, "close"); difficulty.tutorialCheckbox = Button(d, "tutorial");
		Text(d, "level_4/text"); Text(d, "tutorial/text");
		GameObject c = Obj(g, "cutscenes_menu");
		UI_PC_CutscenesMenu cutscenes = C<UI_PC_CutscenesMenu>(c);
		cutscenes.closeButton = Button(c, "close");
		tk2dUIItem[] items = new tk2dUIItem[5];
		string[] names = { "start_1", "end_1", "end_2", "end_3", "end_4" };
		// The arrays index the same five names in the same order, so items[0] is start_1 and
		// items[4] is end_4; each button also gets a collider and icon and locked children.
		for (int i = 0; i < 5; i++) { items[i] = Button(c, names[i]); C<BoxCollider>(c, names[i]); Obj(c, names[i] + "/icon"); Obj(c, names[i] + "/locked"); }
		cutscenes.startOne = items[0]; cutscenes.endOne = items[1]; cutscenes.endTwo = items[2]; cutscenes.endThree = items[3]; cutscenes.endFour = items[4];
		GameObject p = Obj(g, "prefs_menu");
		UI_PC_PrefsMenu prefs = C<UI_PC_PrefsMenu>(p);
		prefs.musicTxt = Text(p, "music/text"); prefs.soundsTxt = Text(p, "sounds/text");
		prefs.musicBtn = Button(p, "music"); prefs.soundsBtn = Button(p, "sounds");
		// The markers object carries both a button and a toggle control, which is reused from the
		// Button call's object.
		prefs.closeButton = Button(p, "close"); Button(p, "markers"); prefs.markersCheckbox = C<tk2dUIToggleControl>(p, "markers");
		GameObject l = Obj(p, "lang");
		// The language menu starts hidden, while its switcher button stays visible.
		Button(l, ""); Obj(l, "menu").SetActive(false);
		UI_PC_LangSwitcher lang = C<UI_PC_LangSwitcher>(l);
		lang.langImage = Sprite(l, "image"); lang.backBtn = Button(l, "menu/back"); lang.langMenu = Obj(l, "menu");
		// The two language buttons are listed in this order, en first and ru second.
		lang.langIcons = new[] { Button(l, "menu/en"), Button(l, "menu/ru") };
		foreach (tk2dUIItem i in lang.langIcons) Sprite(i.gameObject, "");
		// The main menu component is added after every child it may refer to exists.
		C<UI_PC_MainMenu>(g);
		C<SoundManager>(Root("SoundManager"));
		Wake();
	}

	public static void load_cutscenes_showcase_scene()
	{
		Camera();
		GameObject g = Root("CutscenesShowcase");
		CutscenesShowcase show = C<CutscenesShowcase>(g);
		C<EventSounds>(g);
		// Nine cutscenes: five matching the menu's cutscene names and four phone variants.
		string[] names = { "start_1", "end_1", "end_2", "end_3", "end_4", "start_1_phone", "end_1_phone", "end_2_phone", "end_3_phone" };
		SkeletonAnimation[] anims = new SkeletonAnimation[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			GameObject a = Obj(g, names[i]);
			// Each skeleton gets a single five-second animation named "animation", set as the one
			// to play, not looped, and its object starts hidden.
			anims[i] = Skeleton(a, names[i], "animation:5");
			anims[i].AnimationName = "animation";
			anims[i].loop = false;
			a.SetActive(false);
		}
		// The array order follows names, so anims[5] is start_1_phone and anims[8] is end_3_phone.
		show.startOne = anims[0]; show.endOne = anims[1]; show.endTwo = anims[2]; show.endThree = anims[3]; show.endFour = anims[4];
		show.startOnePhone = anims[5]; show.endOnePhone = anims[6]; show.endTwoPhone = anims[7]; show.endThreePhone = anims[8];
		Wake();
	}

	static void Camera()
	{
		GameObject cam = Root("tk2dCamera");
		C<tk2dCamera>(cam);
		// Four empty anchor objects hang under the camera.
		foreach (string anchor in new[] { "top_left", "top_center", "top_right", "middle_center" }) Obj(cam, anchor);
	}

	public static void load_house_scene()
	{
		Camera();
		// The LevelViewer root gets its collider before the LevelViewer component.
		C<BoxCollider>(Root("LevelViewer"));
		// Where Find returns none, the root just built is used, as it is the last entry in roots
		// at this point.
		C<LevelViewer>(GameObject.Find("LevelViewer") ?? roots[roots.Count - 1]);
		GameObject level = Root("Level");
		// The container for the hero is made empty under Level.
		Obj(level, "Character_container");
		HomeRoom(Obj(level, "Home"));
		// FirstFloor has to run before SecretFloors, which looks up the first floor's waypoint
		// component through transform.Find; built in the other order, that lookup would find
		// nothing.
		FirstFloor(Obj(level, "first_floor"));
		SecretFloors(level);
		// The template floor is built as a plain child of Level, among the named floors.
		FloorTemplate(Obj(level, "Floor"));
		// GameData is made after Level, so when Wake activates the roots in order, Level is
		// already active.
		C<GameData>(Root("GameData"));
		C<GameplayUI>(Root("THE_GAME"));
		C<DemoTalkingAssistant>(Root("TalkingAssistant"));
		C<SoundManager>(Root("SoundManager"));
		// Demo-only objects: the locker root and an extra item in the home room's items container.
		if (demo)
		{
			C<DemoLocker>(Root("DemoLocker"));
			GameObject end = Obj(level, "Home/items/demo_end");
			Sprite(end, ""); C<RoomObject>(end); C<DemoEndComponent>(end);
		}
		Teacher teacher = C<Teacher>(Root("Teacher"));
		// The three teaching positions are empty children of the teacher.
		teacher.teachCenter = Obj(teacher.gameObject, "center"); teacher.teachLeft = Obj(teacher.gameObject, "left"); teacher.teachRight = Obj(teacher.gameObject, "right");
		Wake();
	}

	static void HomeRoom(GameObject home)
	{
		// Set before Room only for the record; Room resets the position to x 45 at y 0 and z 0.
		home.transform.localPosition = new Vector3(45, 235, -20);
		WayPoint inside = Room(home, 45, 2);
		// Restores y 235 and z -20 that Room's call overwrote.
		home.transform.localPosition = new Vector3(45, 235, -20);
		Home h = C<Home>(home);
		h.door = Sprite(home, "door");
		h.table = Sprite(home, "table");
		h.bed = Sprite(home, "bed");
		// The bed and table sprites also carry the Bed and Workbranch components.
		C<Bed>(h.bed.gameObject);
		C<Workbranch>(h.table.gameObject);
		h.kitchen = Sprite(home, "kitchen");
		h.vase = Sprite(home, "vase");
		WayPoint outside = Point(home, "waypoint_out", 400, -100, 2);
		// The home waypoint's slot 0 leads to the outside point; its slot 1 and the outside
		// point's slot 1 stay free.
		Link(inside, 0, outside, 0);
		// The home object is itself the room, so its trigger is reset to the floor's origin
		// instead of copying its own position twice; it covers 300 to either side.
		Trigger(home, "home_trigger", home, 600).transform.localPosition = Vector3.zero;
		// The home lift stands at x 300.
		LiftIn(home, 300);
	}

	static void FirstFloor(GameObject floor)
	{
		// Marks this floor as the first floor.
		C<Floor>(floor).isFirstFloor = true;
		WayPoint inside = Room(floor, 0, 2);
		// The outside point lies up and to the right at (400, 100).
		WayPoint outside = Point(floor, "waypoint_out", 400, 100, 2);
		// Slot 0 of the first floor's waypoint goes outside; slot 1 is left for SecretFloors.
		Link(inside, 0, outside, 0);
		Trigger(floor, "floor_trigger", floor, 600).transform.localPosition = Vector3.zero;
		// The exit is a room object in the first floor's items container.
		GameObject exit = Obj(floor, "items/exit");
		Sprite(exit, ""); C<RoomObject>(exit); C<FinishGameObject>(exit);
	}

	// The secret floors and the boss, hidden until GameData joins them (end_3 unlocked): the waypoints GameData links, a room
	// per floor, the first floor's secret door and the boss's parts (triggers at its waypoints, click areas, skeletons, door out).
	static void SecretFloors(GameObject level)
	{
		GameObject first = Obj(level, "first_floor");
		// Slot 1 of the first floor's waypoint, left free by FirstFloor, links to a new point at
		// (-400, -100).
		Link(first.transform.Find("waypoint").GetComponent<WayPoint>(), 1, Point(first, "waypoint_to_minus_one", -400, -100, 2), 0);
		C<DoorToBoss>(first, "secret_door/door");
		// The secret door's parent starts hidden, while the door component under it is already
		// present.
		Obj(first, "secret_door").SetActive(false);
		// zero_floor and floor_-6 get two linked points, and minus_one_floor and floor_after_boss
		// one each.
		Secret(level, "zero_floor", "waypoint_out", "waypoint_reverse"); Secret(level, "minus_one_floor", "waypoint_out");
		Secret(level, "floor_after_boss", "waypoint_out"); Secret(level, "floor_-6", "waypoint_reverse", "waypoint_out");
		// floor_-7 has no linked points, so its room waypoint has both slots free.
		GameObject last = Secret(level, "floor_-7");
		// The collider Room added to this floor is switched off, so Clickable treats the floor as
		// not clickable.
		last.GetComponent<BoxCollider>().enabled = false;
		// The secret ending item sits in floor_-7's items container.
		GameObject end = Obj(last, "items/secret_item");
		Sprite(end, ""); C<RoomObject>(end); C<SuperSecretEndingItem>(end);
		GameObject g = Obj(level, "boss_floor");
		// The boss floor starts hidden and counts as a secret floor.
		g.SetActive(false);
		C<Floor>(g).isSuperSecretFloor = true;
		Boss b = C<Boss>(g);
		WayPoint[] w = new WayPoint[3];
		BossTrigger[] t = new BossTrigger[3];
		tk2dUIItem[] area = new tk2dUIItem[3];
		string[] side = { "left", "center", "right" };
		for (int i = 0; i < 3; i++)
		{
			// x is 400*i-400, so the left, center and right waypoints sit at -400, 0 and 400.
			w[i] = Point(g, side[i] + "_waypoint", 400 * i - 400, 0, 2);
			t[i] = C<BossTrigger>(g, side[i] + "_trigger");
			// Each boss trigger sits on its waypoint, and its name matches one of the names
			// Triggers scans.
			t[i].transform.localPosition = w[i].transform.localPosition;
			// Narrower than a room trigger: 100 wide, so 50 to each side of its waypoint.
			C<BoxCollider>(t[i].gameObject).size = new Vector3(100, 150, 10000);
			area[i] = Button(g, side[i] + "_click_area");
		}
		// Left and centre join at their slot 0; centre's slot 1 joins right's slot 0, leaving the
		// outer points' slot 1 free.
		Link(w[0], 0, w[1], 0); Link(w[1], 1, w[2], 0);
		b.leftTrigger = t[0]; b.centerTrigger = t[1]; b.rightTrigger = t[2];
		b.leftClickArea = area[0]; b.centerClickArea = area[1]; b.rightClickArea = area[2];
		// The head's animations include appearance and hit; the centre parts only idle, hurt and
		// die.
		b.head = Skeleton(Obj(g, "head"), "boss_head", "appearance:1", "idle:1", "hit:0.5", "hurt:0.5", "death:1");
		b.leftPart = Skeleton(Obj(g, "left_part"), "boss_left", "appearance:1", "idle:1", "hit:0.5", "death:1");
		b.centerPart = Skeleton(Obj(g, "center_part"), "boss_center", "idle:1", "hurt:0.5", "death:1");
		b.centerTwoPart = Skeleton(Obj(g, "center_two_part"), "boss_center_two", "idle:1", "hurt:0.5", "death:1");
		b.evntSounds = C<EventSounds>(g);
		Obj(g, "unknown"); Obj(g, "clouds");
		DoorToBoss door = C<DoorToBoss>(g, "exit/door");
		// The door out of the boss floor starts inactive.
		door.isDoorFromBoss = true;
		door.isActive = false;
		b.dourFromBoss = door;
	}

	// A hidden secret floor: a room whose waypoint links to the given points (each with free slots for GameData's links).
	static GameObject Secret(GameObject level, string name, params string[] points)
	{
		GameObject g = Obj(level, name);
		// Each secret floor starts hidden.
		g.SetActive(false);
		C<Floor>(g).isSuperSecretFloor = true;
		WayPoint room = Room(g, 0, 2);
		// The first point lies at x 400 and any second one at -400; each point gets three slots
		// with slot 0 to the room, and the room's slot i to point i, so a floor takes at most two
		// points.
		for (int i = 0; i < points.Length; i++) Link(Point(g, points[i], i == 0 ? 400 : -400, 0, 3), 0, room, i);
		// The floor is the room here, so the trigger is reset to the floor's origin.
		Trigger(g, "floor_trigger", g, 600).transform.localPosition = Vector3.zero;
		return g;
	}

	// The template GameData copies for floors 99..2.
	static void FloorTemplate(GameObject floor)
	{
		// The template's Floor component gets the three room waypoints below.
		Floor f = C<Floor>(floor);
		GameObject left = Obj(floor, "room_left"), center = Obj(floor, "room_center"), right = Obj(floor, "room_right");
		// The hall has five slots, of which four are linked here.
		WayPoint hall = Room(center, 0, 5);
		// Rooms sit at x -380, 0 and 380; with 300-wide triggers each box reaches 150 from its
		// centre, leaving 80 between neighbouring boxes.
		WayPoint l = Room(left, -380, 1);
		WayPoint r = Room(right, 380, 1);
		Sprite(left, "door"); Sprite(right, "door");
		foreach (GameObject room in new[] { left, center, right }) Sprite(room, "room_background");
		f.leftWaypoint = l.gameObject; f.rightWaypoint = r.gameObject; f.centerWaypoint = hall.gameObject;
		WayPoint top = Point(floor, "other_waypoints/point_hall_top", 250, 100, 2);
		WayPoint down = Point(floor, "other_waypoints/point_hall_out_down", 250, -100, 2);
		// The hall's slots: 0 up to the top point, 1 down and out, 2 to the left room, 3 to the
		// right room; slot 4 stays free, and each side room's only slot leads back to the hall.
		Link(hall, 0, top, 0);
		Link(hall, 1, down, 0);
		Link(hall, 2, l, 0);
		Link(hall, 3, r, 0);
		// The rooms are children of the floor, so these triggers take their room's position as it
		// is.
		Trigger(floor, "left_trigger", left, 300);
		Trigger(floor, "right_trigger", right, 300);
		Trigger(floor, "hall_trigger", center, 300);
		Text(floor, "hall_floor_number");
		// The template's lift stands at x 150.
		LiftIn(floor, 150);
	}

	public static void Death()
	{
		// The death menu is a scene of its own, with no camera built.
		GameObject g = Root("DeathMenu");
		UI_PC_DeathMenu menu = C<UI_PC_DeathMenu>(g);
		menu.toMainMenuButton = Button(g, "to_main_menu");
		menu.floor = Text(g, "floor");
		menu.perksContainer = Obj(g, "perks").transform;
		// The perk template is a sprite child of the perks container.
		menu.perk = Sprite(g, "perks/perk").gameObject;
		menu.newPerksText = Obj(g, "new_perks_text");
		Wake();
	}

	// The demo's end below floor 81 (DemoLocker): a new game begins, the button goes to the main menu.
	public static void Demo_End()
	{
		GameObject g = Root("DemoEnd");
		// The scene's one button is its main menu button.
		C<DemoEndScene>(g).mainMenuButton = Button(g, "main_menu");
		Wake();
	}

	// The end of the demo (DemoEndComponent): the credits scroll, then the main menu.
	public static void finish()
	{
		GameObject g = Root("Credits");
		Credits credits = C<Credits>(g);
		credits.creditsInside = Obj(g, "inside").transform;
		credits.textLabel = Text(g, "inside/text");
		// The credits get a text asset holding "Credits".
		credits.text = new TextAsset("Credits");
		Wake();
	}

	// The screen that names the ending reached (UI_TweetAboutEnding); no script loads it by name, so only tests build it.
	public static void TweetAboutEnding()
	{
		GameObject g = Root("TweetAboutEnding");
		UI_TweetAboutEnding tweet = C<UI_TweetAboutEnding>(g);
		// Three buttons and a header make up the whole screen.
		tweet.twitterButton = Button(g, "twitter"); tweet.facebookButton = Button(g, "facebook"); tweet.mainMenuBtn = Button(g, "main_menu");
		tweet.header = Text(g, "header");
		Wake();
	}

	// ---- prefabs ----

	public static void RegisterPrefabs()
	{
		// Run once from Main before any scene, so the prefabs exist whatever scene is built first.
		Hero();
		GameUI_PC();
		GameObject noPower = Prefab("Floor/no_electricity");
		Text(noPower, "floor_num");
		// The warning skeleton has two one-second animations.
		Skeleton(Obj(noPower, "warning"), "warning", "animation:1", "no_animation:1");
		GameObject loot = Prefab("LootItem");
		Sprite(loot, ""); C<LootItem>(loot);
		Sprite(Prefab("UI/action_icon"), "");
		// Each of these three prefabs gets a text mesh in a child named "text".
		foreach (string p in new[] { "UI/attack/damage_text", "UI/ui_pc_info_text", "UI/ui_pc_poison_text" }) Text(Prefab(p), "text");
		Sprite(Prefab("UI/lost_item"), "item");
		Text(Prefab("UI/ui_pc_inventory_category_name"), "");
		Text(Prefab("UI/ui_pc_loot_item_name_popup"), "name_txt");
		GameObject overlay = Prefab("UI/ui_preload_overlay");
		Text(overlay, "loading/texts/loading_txt");
		Obj(overlay, "sleep");
		// The overlay component is added after its loading text and sleep child exist.
		C<UI_PreloadOverlay>(overlay);
		InventoryIcon();
		EnemyStats();
		RoomObjects();
		Recipe();
		GameObject page = Prefab("UI/ui_pc_journalItem");
		// The journal entry is a button with a "new" marker and a title.
		Button(page, ""); Obj(page, "new"); Text(page, "title_txt");
		C<UI_PC_JournalItem>(page);
		Quests();
	}

	static void Recipe()
	{
		GameObject g = Prefab("UI/ui_pc_recipe");
		UI_PC_Recipe r = C<UI_PC_Recipe>(g);
		// The recipe prefab's root holds the button, the collider and the recipe component.
		Button(g, ""); C<BoxCollider>(g);
		r.icon = Sprite(g, "icon");
		r.selected = Obj(g, "selected");
		r.vipIndicator = Sprite(g, "vip_indicator").gameObject;
		// These markers all start hidden, so a fresh recipe shows only its icon.
		foreach (string n in new[] { "selected", "vip_indicator", "need_home", "unknown" }) Obj(g, n).SetActive(false);
	}

	// The quest windows (quests/<quest object name>) that GameUI_PC opens when a QuestBeginer is clicked.
	static void Quests()
	{
		// Each quest window is a prefab under quests/, built one after another through the same
		// variable g.
		GameObject g = Prefab("quests/change_man");
		SpecialQuest_ChangeMan change = C<SpecialQuest_ChangeMan>(g);
		change.askBtn = Button(g, "ask"); change.closeBtn = Button(g, "close"); change.dialogObj = Obj(g, "dialog");
		change.needIcon = Sprite(g, "dialog/need_icon"); change.needText = Text(g, "dialog/need_txt");
		change.haveIcon = Sprite(g, "dialog/have_icon"); change.haveText = Text(g, "dialog/have_txt");
		change.yesBtn = Button(g, "dialog/yes"); change.noBtn = Button(g, "dialog/no"); change.haveNotBtn = Button(g, "dialog/have_not");

		g = Prefab("quests/dead_man");
		SpecialQuest_DeadMan dead = C<SpecialQuest_DeadMan>(g);
		C<EventSounds>(g);
		dead.upMan = Button(g, "up_man"); dead.downMan = Button(g, "down_man"); dead.closeBtn = Button(g, "close");
		// Of the two figures, only the upper one starts shown.
		dead.downMan.gameObject.SetActive(false);

		// In this assignment the left side is evaluated first, so g already holds the new
		// guard_room prefab when Button(g, "close") runs.
		C<SpecialQuest_GuardRoom>(g = Prefab("quests/guard_room")).closeBtn = Button(g, "close");

		SpecialQuest_PCDialog pc = C<SpecialQuest_PCDialog>(g = Prefab("quests/pc_dialog"));
		pc.screen = Sprite(g, "screen"); pc.closeBtn = Button(g, "close"); pc.documentIcon = Button(g, "document"); pc.documentName = Text(g, "document/name_txt");
		pc.blackScreen = Obj(g, "black_screen"); pc.dialog = Text(g, "black_screen/dialog_txt"); pc.consoleInputItem = C<tk2dUITextInput>(g, "black_screen/input"); pc.enterButton = Button(g, "black_screen/enter");
		// The console screen starts hidden under the PC's screen.
		pc.blackScreen.SetActive(false);

		SpecialQuest_LastPC last = C<SpecialQuest_LastPC>(g = Prefab("quests/last_pc"));
		last.screen = Sprite(g, "screen"); last.closeBtn = Button(g, "close"); last.documentIcon = Button(g, "document"); last.documentName = Text(g, "document/name_txt");
		last.blackScreen = Obj(g, "black_screen"); last.dialog = Text(g, "black_screen/dialog_txt"); last.consoleInputItem = C<tk2dUITextInput>(g, "black_screen/input"); last.enterButton = Button(g, "black_screen/enter");
		// Built like pc_dialog, with its own console screen hidden.
		last.blackScreen.SetActive(false);

		SpecialQuest_Windows95 win = C<SpecialQuest_Windows95>(g = Prefab("quests/windows_95"));
		win.screen = Sprite(g, "screen"); win.closeBtn = Button(g, "close"); win.documentIcon = Button(g, "document");
		win.myComputerIcon = Button(g, "my_computer"); win.startButton = Button(g, "start");
		// The basket is both a button and a sprite on the same object.
		win.basketIcon = Button(g, "basket"); Sprite(g, "basket");
		win.printDialog = Obj(g, "print_dialog");
		Button(g, "print_dialog/print_btn"); Button(g, "print_dialog/cancel_btn");
		// The print dialog and its two buttons start hidden.
		win.printDialog.SetActive(false);
	}

	static void Hero()
	{
		GameObject g = Prefab("Character");
		// The hero prefab carries its collider, data, fighting, pathfinding and talking components
		// on one object.
		C<BoxCollider>(g);
		C<CharacterData>(g);
		C<WeaponsControl>(g);
		C<FightingManager>(g);
		C<Pathfinder>(g);
		C<Talker>(g);
		C<EventSounds>(g);
		// The list is computed once and given to both the hero and its shadow, so the two
		// skeletons hold the same animation names.
		string[] anims = HeroAnimations();
		BaseSkeletonAnimation main = Animated(Obj(g, "main"), "hero", anims);
		// Adds a skin named "med" to the hero's skeleton data.
		main.skeletonAnimation.skeletonDataAsset.GetSkeletonData(false).Skins.Add(new Spine.Skin("med"));
		// The shadow's animation is connected to the main one, and the main one tracks position.
		main.connectedAnimation = Animated(Obj(g, "shadow"), "hero_shadow", anims);
		main.isTrackPosition = true;
		C<CharacterEffectsManager>(g, "effects");
		Obj(g, "effects/blood_in_fight_1").SetActive(false);
		// The three room masks start hidden under shadow_masks.
		foreach (string m in new[] { "left_room_mask", "right_room_mask", "center_room_mask" }) Obj(g, "shadow_masks/" + m).SetActive(false);
		// The Character component is added last, after every part above exists.
		C<Character>(g);
	}

	// The hero's animations that the scripts start and wait for: walking, and per weapon type pick, hide, idle, hit (with its hit event) and hurt.
	static string[] HeroAnimations()
	{
		// Seven common animations; each weapon type adds five, so three types would give 22
		// entries.
		List<string> a = new List<string> { "idle:1", "walk:1", "walk_stairs_up:1", "walk_stairs_down:1", "hurt:0.5", "death_hungry:1", "death_battle:1" };
		foreach (string type in WeaponTypes)
			a.AddRange(new[] { type + "_pick:0.3", type + "_hide:0.3", type + "_idle:1", type + "_hurt:0.5", type + "_hit:0.6:hit@0.3" });
		return a.ToArray();
	}

	// The weapon types of the game_items records (read from the Db resource, as the art has an animation set for each).
	public static IEnumerable<string> WeaponTypes
	{
		get
		{
			HashSet<string> types = new HashSet<string>();
			System.Xml.XmlDocument db = new System.Xml.XmlDocument();
			// The Db text resource is loaded and parsed again on every read of this property.
			db.LoadXml(Resources.Load<TextAsset>("Db").text);
			foreach (System.Xml.XmlElement r in db.SelectNodes("//game_items/record"))
				if (r.GetAttribute("weapon_type") != "") types.Add(r.GetAttribute("weapon_type"));
			return types;
		}
	}

	static void GameUI_PC()
	{
		GameObject ui = Prefab("UI/GameUI_PC");
		// The GameUI_PC component sits on the prefab's root.
		C<GameUI_PC>(ui);
		GameObject bag = Obj(ui, "CharacterInfo/Bag");
		C<tk2dUIItem>(bag);
		// The bag becomes a button that sends the show-inventory notification.
		C<NotificationButton>(bag).notifyMessage = NotificationButton.NotifyMessage.ShowInventory;
		// Health and energy each get a progress bar and an info text.
		foreach (string bar in new[] { "health_info", "energy_info" }) { C<tk2dUIProgressBar>(ui, "CharacterInfo/" + bar + "/bar"); Text(ui, "CharacterInfo/" + bar + "/text_info"); }
		C<CharacterInfoUI>(ui, "CharacterInfo");
		Obj(ui, "enemies");
		GameObject modal = Obj(ui, "Modal");
		// The Modal container and each of the listed windows start hidden.
		modal.SetActive(false);
		foreach (string m in new[] { "SleepMenu", "phone", "lift_menu", "DeathMenu", "journal_showcase", "elevator_dialog", "elevator_sure", "slotMachine_sure", "SystemMenu" })
			Obj(modal, m).SetActive(false);
		GameObject system = Obj(modal, "SystemMenu");
		UI_PC_GameplaySystemMenu menu = C<UI_PC_GameplaySystemMenu>(system);
		menu.musicTxt = Text(system, "music/text"); menu.soundsTxt = Text(system, "sounds/text");
		menu.musicBtn = Button(system, "music"); menu.soundsBtn = Button(system, "sounds");
		menu.resumeButton = Button(system, "resume"); menu.toMainMenuButton = Button(system, "to_main_menu");
		// The markers object takes a button and then a toggle on the same object.
		Button(system, "markers"); menu.markersCheckbox = C<tk2dUIToggleControl>(system, "markers");
		Button(system, "speed_switcher"); Text(system, "speed_switcher/text");
		C<UI_PC_SpeedSwitcher>(system, "speed_switcher");
		Showcase(Obj(modal, "journal_showcase"));
		Perks(Obj(ui, "CharacterInfo/perks"));
		// The HUD copy of the fighting slots, with isInInventory false.
		WeaponsChanger(Obj(ui, "weapons_changer"), false);
		GameObject slot = Obj(modal, "slotMachine_sure");
		Sprite(slot, "item_image"); Text(slot, "item_name"); Button(slot, "yes"); Button(slot, "no");
		// The slot machine confirmation gets an image, a name and yes and no buttons before its
		// component.
		C<UI_PC_TradingMachineSureMenu>(slot);
		foreach (string m in new[] { "elevator_sure", "elevator_dialog" })
		{
			GameObject e = Obj(modal, m);
			// Only elevator_sure gets the sure menu; the other name gets the dialog, and both get
			// the same four parts.
			UI_PC_ElevatorSureMenu sure = m == "elevator_sure" ? C<UI_PC_ElevatorSureMenu>(e) : null;
			UI_PC_ElevatorDialog dialog = sure == null ? C<UI_PC_ElevatorDialog>(e) : null;
			if (sure != null) { sure.itemImage = Sprite(e, "item_image"); sure.itemName = Text(e, "item_name"); sure.yesBtn = Button(e, "yes"); sure.noBtn = Button(e, "no"); }
			else { dialog.itemImage = Sprite(e, "item_image"); dialog.itemName = Text(e, "item_name"); dialog.yesBtn = Button(e, "yes"); dialog.noBtn = Button(e, "no"); }
		}
		GameObject phone = Obj(modal, "phone");
		SpecialQuest_Phone sms = C<SpecialQuest_Phone>(phone);
		sms.message = Obj(phone, "message"); sms.newMessage = Obj(phone, "new_message");
		sms.newMessageOpenBtn = Button(phone, "new_message/open"); sms.newMessageText = Text(phone, "new_message/text"); sms.newMessageNameTxt = Text(phone, "new_message/name_txt");
		sms.messageCloseBtn = Button(phone, "message/close"); sms.messageFromTxt = Text(phone, "message/from_txt"); sms.messageBodyTxt = Text(phone, "message/body_txt");
		GameObject lift = Obj(modal, "lift_menu");
		// The lift menu's four buttons are named by action.
		foreach (string b in new[] { "up", "down", "go", "close" }) Button(lift, b);
		Text(lift, "floor_txt");
		C<UI_PC_LiftMenu>(lift);
		GameObject sleep = Obj(modal, "SleepMenu");
		Button(sleep, "yes"); Button(sleep, "no"); Text(sleep, "info_txt");
		C<UI_PC_SleepMenu>(sleep);
		// Tutorial and Inventory hide themselves inside their helpers.
		Tutorial(Obj(modal, "Tutorial"));
		Inventory(Obj(modal, "Inventory"));
		Dictaphone(Obj(ui, "dictaphone"));
		// The attack zones window is built inside Modal.
		AttackZones(Obj(modal, "attack_zones"));
	}

	static void Tutorial(GameObject g)
	{
		// Starts hidden; its four children name the tutorial pages.
		g.SetActive(false);
		UI_PC_Tutorial t = C<UI_PC_Tutorial>(g);
		t.attack = Obj(g, "attack"); t.hunger = Obj(g, "hunger"); t.craft = Obj(g, "craft"); t.markers = Obj(g, "markers");
		t.okButton = Button(g, "ok");
	}

	static void Inventory(GameObject g)
	{
		g.SetActive(false);
		UI_InventoryMain main = C<UI_InventoryMain>(g);
		// One button is stored in both close fields.
		main.closeButton = main.closeBtn = Button(g, "close");
		main.characterInfoBtn = Button(g, "character_info_button");
		main.inventoryBtn = Button(g, "inventory_button");
		main.journalBtn = Button(g, "journal_button");
		main.dictaphoneBtn = Button(g, "dictaphone_button");
		main.craftBtn = Button(g, "craft_button");
		// Each of the five section buttons gets an icon sprite child.
		foreach (tk2dUIItem b in new[] { main.characterInfoBtn, main.inventoryBtn, main.journalBtn, main.dictaphoneBtn, main.craftBtn }) Sprite(b.gameObject, "icon");
		Obj(g, "journal_button/new_messages");
		main.characterInfo = C<UI_PC_CharacterSpecifications>(g, "character_info");
		main.craft = C<UI_PC_Craft>(g, "craft");
		main.journal = C<UI_PC_Journal>(g, "journal");
		main.dictaphone = C<UI_Dictaphone>(g, "dictaphone");
		// The four section panels start hidden.
		foreach (Component c in new Component[] { main.characterInfo, main.craft, main.journal, main.dictaphone }) c.gameObject.SetActive(false);
		Text(g, "character_info/level_txt"); Text(g, "character_info/exp_txt"); Text(g, "character_info/points_txt");
		// Each of the four skills gets a plus button and a value text.
		foreach (string spec in new[] { "strength", "dexterity", "speed", "accuracy" }) { Button(g, "character_info/skills/" + spec + "/plus"); Text(g, "character_info/skills/" + spec + "/value_txt"); }
		Craft(main.craft);
		Journal(main.journal);
		Dictaphone(main.dictaphone);
		GameObject list = Obj(g, "InventoryList");
		UI_PC_Inventory inv = C<UI_PC_Inventory>(list);
		main.inventory = inv;
		C<EventSounds>(list);
		// Inventory items go under ScrollableArea/Content/ITEMS.
		C<tk2dUIScrollableArea>(list, "ScrollableArea");
		Obj(list, "ScrollableArea/Content/ITEMS");
		inv.trashButton = Button(list, "trash");
		inv.itemInfo = Obj(list, "item_info");
		inv.descriptionItemName = Text(inv.itemInfo, "name_txt");
		inv.descriptionItemParam = Text(inv.itemInfo, "item_param");
		inv.descriptionItemSkills = Text(inv.itemInfo, "item_skills");
		inv.descriptionDescription = Text(inv.itemInfo, "item_description");
		// The item description also has a bonus text and a half_damage marker.
		Obj(inv.itemInfo, "bonus"); Text(inv.itemInfo, "bonus/TextMesh0"); Obj(inv.itemInfo, "half_damage");
		// The inventory copy of the fighting slots, with isInInventory true.
		WeaponsChanger(Obj(list, "weapons_changer"), true);
	}

	// The journal page window: opened by the journal list (UI_PC_Journal) or by a photo piece / the maniac note (Modal/journal_showcase).
	static UI_PC_JournalShowcase Showcase(GameObject g)
	{
		g.SetActive(false);
		Button(g, "close"); Text(g, "title_txt"); Text(g, "content_txt");
		// Called twice: once for the Modal's showcase and once inside the journal, each its own
		// object.
		return C<UI_PC_JournalShowcase>(g);
	}

	// The active and passive perk icons beside the hero's stats.
	static void Perks(GameObject g)
	{
		UI_PC_PerksGameplay p = C<UI_PC_PerksGameplay>(g);
		p.activePerkClicker = Button(g, "active"); C<BoxCollider>(g, "active");
		p.activeIcon = Sprite(g, "active/icon"); p.activeBack = Sprite(g, "active/back"); p.activeText = Text(g, "active/text");
		p.passivePerkClicker = Button(g, "passive"); p.passiveIcon = Sprite(g, "passive/icon");
		p.activeDesc = Obj(g, "active_desc"); p.passiveDesc = Obj(g, "passive_desc");
		// Both description panels get a name and description text and start hidden.
		foreach (GameObject d in new[] { p.activeDesc, p.passiveDesc }) { Text(d, "name_txt"); Text(d, "desc_txt"); d.SetActive(false); }
	}

	// The two fighting slots: in the HUD (a click takes the weapon) or in the inventory (a click puts the selected weapon there).
	static void WeaponsChanger(GameObject g, bool inInventory)
	{
		// Exactly two slots, item_1 and item_2.
		foreach (string n in new[] { "item_1", "item_2" })
		{
			GameObject i = Obj(g, n);
			UI_PC_FightingItem f = C<UI_PC_FightingItem>(i);
			// The flag is set on each slot and on the changer below, so both know which copy they
			// are in.
			f.isInInventory = inInventory;
			f.itemIcon = Sprite(i, "icon"); f.itemName = Text(i, "name_txt"); f.itemDescription = Text(i, "description_txt");
			f.selected = Obj(i, "selected"); f.notSetImage = Obj(i, "not_set"); f.plus = Obj(i, "plus");
			Obj(i, "half_damage"); Text(i, "bonus/TextMesh0");
			// Each slot gets a collider.
			C<BoxCollider>(i);
		}
		C<UI_PC_WeaponsChanger>(g).isInInventory = inInventory;
	}

	// The item info popup of a craft slot, as CraftSlot reads it.
	static void ItemInfo(GameObject g)
	{
		// All five texts sit under info_content.
		foreach (string t in new[] { "name_txt", "item_param", "item_skills", "item_description", "bonus/TextMesh0" }) Text(g, "info_content/" + t);
		Obj(g, "info_content/half_damage");
		// The popup starts hidden.
		g.SetActive(false);
	}

	static void Craft(UI_PC_Craft craft)
	{
		GameObject g = craft.gameObject;
		C<EventSounds>(g);
		craft.craftButton = Button(g, "craft_button"); craft.clearButton = Button(g, "clear_button");
		craft.needHome = Sprite(g, "need_home"); craft.needHomeTxt = Text(g, "need_home_txt");
		// Four ingredient slots named ingredient_1 to ingredient_4, each with a button, collider,
		// icon, warning, plus sign and info popup, and CraftSlot added after them.
		for (int i = 1; i <= 4; i++)
		{
			GameObject s = Obj(g, "ingredient_" + i);
			Button(s, ""); C<BoxCollider>(s); Sprite(s, "ingredient_icon"); Sprite(s, "warning"); Obj(s, "plus");
			ItemInfo(Obj(s, "item_info"));
			C<CraftSlot>(s);
		}
		Sprite(g, "result/result_icon");
		C<tk2dUIScrollableArea>(g, "recipes/ScrollableArea");
		Obj(g, "recipes/ScrollableArea/Content");
		// The recipe list component sits on "recipes", above its scrolling area.
		C<UI_PC_Recipes>(g, "recipes");
	}

	static void Journal(UI_PC_Journal j)
	{
		GameObject g = j.gameObject;
		j.emptyText = Obj(g, "empty_txt");
		j.titleText = Text(g, "title_txt");
		j.list = Obj(g, "list");
		C<tk2dUIScrollableArea>(g, "list/ScrollableArea");
		j.itemsContainer = Obj(g, "list/ScrollableArea/Content").transform;
		// The journal's own page window, separate from the one in Modal.
		j.journalShowcase = Showcase(Obj(g, "journal_showcase"));
	}

	// The gameplay dictaphone: the last looted tape plays at once; its icon plays and pauses, the counter walks the known tapes.
	static void Dictaphone(GameObject g)
	{
		// This overload takes a GameObject and builds the HUD dictaphone; the one taking
		// UI_Dictaphone builds the inventory panel.
		C<EventSounds>(g);
		UI_PC_DictaphoneController d = C<UI_PC_DictaphoneController>(g);
		// The icon's play and pause states are separate children.
		d.icon = Button(g, "icon"); d.iconStatePlay = Obj(g, "icon/play"); d.iconStatePause = Obj(g, "icon/pause");
		d.subs = Text(g, "subs");
		d.counterRightButton = Button(g, "counter/next"); d.counterLeftButton = Button(g, "counter/prev"); d.counterText = Text(g, "counter/text");
	}

	// A tape per record of the dictaphone table (the art has a slot for each), and the player of the chosen tape.
	static void Dictaphone(UI_Dictaphone d)
	{
		GameObject g = d.gameObject;
		C<EventSounds>(g);
		d.tapePicker = Obj(g, "tapes");
		System.Xml.XmlDocument db = new System.Xml.XmlDocument();
		db.LoadXml(Resources.Load<TextAsset>("Db").text);
		// One tape per dictaphone record; five records make tape_1 to tape_5, numbered from one.
		d.tapes = new tk2dUIItem[db.SelectNodes("//dictaphone/record").Count];
		for (int i = 0; i < d.tapes.Length; i++) { d.tapes[i] = Button(g, "tapes/tape_" + (i + 1)); C<BoxCollider>(d.tapes[i].gameObject); Sprite(d.tapes[i].gameObject, "icon"); }
		GameObject t = d.inTape = Obj(g, "in_tape");
		d.closeBtn = Button(t, "close");
		d.playStopBtn = Button(t, "play"); Sprite(t, "play");
		d.nextBtn = Button(t, "next"); d.prevBtn = Button(t, "prev");
		// The next and prev objects get a sprite and a collider besides their buttons.
		foreach (string b in new[] { "next", "prev" }) { Sprite(t, b); C<BoxCollider>(t, b); }
		d.numOfTapesTxt = Text(t, "counter_txt");
		C<tk2dUIScrollableArea>(t, "subs_area");
		d.subs = Text(t, "subs_area/Content/subs");
		// The tape player starts hidden, leaving the tape picker shown.
		t.SetActive(false);
	}

	static void InventoryIcon()
	{
		GameObject g = Prefab("UI/ui_pc_inventory_icon");
		// The icon prefab has its own click item, a selected sprite and a counter text.
		UI_PC_InventoryItem item = C<UI_PC_InventoryItem>(g);
		C<tk2dUIItem>(g);
		item.icon = Sprite(g, "icon");
		item.selected = Sprite(g, "selected");
		item.counter = Text(g, "counter");
	}

	static void EnemyStats()
	{
		GameObject g = Prefab("UI/ui_pc_enemy_stats");
		C<tk2dUIProgressBar>(g, "health_info/bar");
		Text(g, "health_info/text_info");
		Text(g, "health_info/action_info");
		Sprite(g, "avatar"); Button(g, "avatar");
		// The enemy stats component is added after its bar, texts and avatar.
		C<UI_PC_EnemyStats>(g);
	}

	// One zone set per enemy type of the enemies table, a zone per hit percent, as UI_PC_AttackZones reads them.
	static void AttackZones(GameObject g)
	{
		// Starts hidden.
		g.SetActive(false);
		C<UI_PC_AttackZones>(g);
		System.Xml.XmlDocument db = new System.Xml.XmlDocument();
		db.LoadXml(Resources.Load<TextAsset>("Db").text);
		foreach (System.Xml.XmlElement r in db.SelectNodes("//enemies/record"))
		{
			string type = r.GetAttribute("enemy_type");
			// An enemy type already built is skipped, so records sharing a type use the first
			// record's zone count.
			if (g.transform.Find(type) != null) continue;
			// Zones are counted by ';'-separated parts: "10;20;30" gives zone_0 to zone_2, and an
			// empty attribute still gives one zone.
			int zones = r.GetAttribute("zones_percents").Split(';').Length;
			for (int i = 0; i < zones; i++)
			{
				GameObject zone = Obj(g, type + "/zones/zone_" + i);
				C<tk2dUIItem>(zone);
				Text(zone, "damage_num");
				Text(zone, "percents_num");
			}
		}
	}

	// The Object_prefabs/ that object_storage names, each with the parts its interactive component looks up.
	static void RoomObjects()
	{
		System.Xml.XmlDocument db = new System.Xml.XmlDocument();
		db.LoadXml(Resources.Load<TextAsset>("Db").text);
		// StaticDecor is always built, besides the prefab names from the table.
		HashSet<string> names = new HashSet<string> { "StaticDecor" };
		// The set builds each named prefab once, however many records name it.
		foreach (System.Xml.XmlElement r in db.SelectNodes("//object_storage/record")) names.Add(r.GetAttribute("prefab"));
		foreach (string name in names)
		{
			GameObject g = Prefab("Object_prefabs/" + name);
			Sprite(g, "");
			C<RoomObject>(g);
			// StaticDecor gets only a sprite and a RoomObject.
			if (name == "StaticDecor") continue;
			C<DropGenerator>(g);
			C<EventSounds>(g);
			if (name == "Enemy")
			{
				// The enemy's hit and attack_2 animations both carry a "hit" event at 0.4 s.
				Animated(Obj(g, "main"), name, "idle:1", "hit:0.8:hit@0.4", "attack_2:0.8:hit@0.4", "hurt:0.5", "dead:0.5", "dead2:0.5");
				Obj(g, "click_zone_dead");
			}
			else if (name == "Bird") { Skeleton(g, name, "animation:1", "dead_bird:1"); C<MeshRenderer>(g); }
			else if (name == "Fish") Skeleton(Obj(g, "anim"), name, "fish:1", "no_fish:1");
			else if (name == "Tv") Skeleton(Obj(g, "tv_animation"), name, "tv_on:1", "tv_off:1");
			else if (name == "ElectricityShield") Skeleton(Obj(g, "crashed_anim"), name, "animation:1");
			else Obj(g, "anim").SetActive(false);
		}
	}
}
