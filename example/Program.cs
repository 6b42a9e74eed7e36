/*
 * Drives a headless run of the game from console commands: Start registers the three level
 * builders with Engine and builds level 0, then Main passes each input line to Run until input
 * ends. Run sets an input axis, queues a key press for the next frame, advances the engine by as
 * many frames as fit in a span of seconds, or prints the tree of active objects with their
 * position, renderer, image and text state. The level builders assemble each scene with Make,
 * which creates and places an object, and Add, which attaches a component and fills its fields by
 * name through reflection, including private ones. Prefab takes finished templates out of
 * Engine.objects, so the frame loop, physics and show never see them, while they stay reachable
 * through the fields that hold them.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static void Main()
	{
		// Level 0 has to exist before any command runs, since every command acts on Engine.objects
		// or on the frames that run them.
		Start();
		string line;
		// ReadLine gives null only at the end of input, which ends the program.
		while ((line = Console.ReadLine()) != null) {
			Run(line);
		}
	}

	public static void Start()
	{
		Engine.levels = new Action[] { MainMenu, Arena, InfoScreens };
		Engine.Load(0);
	}

	public static void Run(string line)
	{
		// An empty or blank line gives an empty array, so words[0] throws and the line is reported
		// as unreadable.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Any exception inside is swallowed, whether from a missing word, a failed parse or the
		// frames a wait runs. A first word that matches no case also falls through to the message,
		// because every handled case returns.
		try {
			switch (words[0]) {
			case "axis":
				// InvariantCulture makes "0.5" parse the same under any locale. The axis keeps its
				// value until a later axis command overwrites it.
				Input.axes[words[1]] = float.Parse(words[2], CultureInfo.InvariantCulture);
				return;
			case "press":
				// The key is only queued; Input.NextFrame at the start of the next Frame makes
				// GetKeyDown true for that one frame.
				Input.Press(Enum.Parse<KeyCode>(words[1]));
				return;
			case "wait":
				// Seconds become frames at 0.02 s each, rounded: "wait 1" runs 50 frames, and
				// "wait 0.005" gives 0.25, rounded to 0, so no frame runs. A negative span also
				// runs none.
				for (int frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Time.deltaTime); frames > 0; frames--) {
					Engine.Frame();
				}
				return;
			case "show":
				// Only roots start a walk; Show reaches the children itself.
				foreach (GameObject go in Engine.objects.Where(go => go.transform.parent == null)) {
					Show(go.transform, "");
				}
				return;
			}
		} catch (Exception) {
		}
		Console.WriteLine("can't read: " + line);
	}

	static void Show(Transform transform, string indent)
	{
		GameObject go = transform.gameObject;
		// An inactive object is skipped together with its whole subtree, even where a child is
		// active.
		if (!go.activeSelf) {
			return;
		}
		// transform.position is the world position, built up through the parents.
		string line = indent + go.name + " " + transform.position;
		Renderer renderer = go.GetComponent<Renderer>();
		if (renderer) {
			Material material = renderer.material;
			// Texture name and offset are appended only when a texture is set.
			line += (renderer.enabled ? " shown " : " hidden ") + material.color + (material.mainTexture ? " " + material.mainTexture.name + " " + material.mainTextureOffset : "");
		}
		Image image = go.GetComponent<Image>();
		if (image) {
			line += (image.enabled ? " shown " : " hidden ") + image.color;
		}
		TextMesh text = go.GetComponent<TextMesh>();
		if (text) {
			line += " \"" + text.text + "\"";
		}
		Console.WriteLine(line);
		foreach (Transform child in transform) {
			Show(child, indent + "  ");
		}
	}

	static GameObject Make(string name, float x, float y, float z, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		// The parent is set before the position, so x, y and z are taken as world coordinates and
		// stored relative to the parent.
		go.transform.parent = parent;
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// fields alternates a field name with its value; an odd count throws when it reads the value
	/// after the last name.
	/// </summary>
	static T Add<T>(GameObject go, params object[] fields) where T : Component
	{
		T component = go.AddComponent<T>();
		for (int i = 0; i < fields.Length; i += 2) {
			Set(component, (string)fields[i], fields[i + 1]);
		}
		return component;
	}

	static void Set(object target, string field, object value)
	{
		// GetField finds public fields, including inherited ones, and private fields declared on
		// the type itself; an unknown name gives null and a NullReferenceException. The value must
		// already have the field's type, since SetValue does not convert it.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	static GameObject Prefab(GameObject go)
	{
		// The template and all its descendants leave Engine.objects without being destroyed.
		foreach (Transform part in go.GetComponentsInChildren<Transform>()) {
			Engine.objects.Remove(part.gameObject);
		}
		return go;
	}

	static AudioClip Clip(string name)
	{
		// The clip holds only a name.
		return new AudioClip { name = name };
	}

	static void MainCamera()
	{
		// Every builder creates this first, because Load has destroyed all objects, the previous
		// camera included.
		GameObject camera = Make("Main Camera", 0, 12, 12);
		// The tag is what Camera.main looks for.
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
	}

	static void MainMenu()
	{
		MainCamera();
		GameObject menu = Make("MainMenu", 0, 0, 0);
		// Play, Info and Quit become children of the menu at y 0, -1 and -2, in that order.
		Image[] buttons = new[] { "Play", "Info", "Quit" }.Select((name, i) => Make(name, 0, -i, 0, menu.transform).AddComponent<Image>()).ToArray();
		Add<MainMenuHandler>(menu, "selected", new Color(1, 0.8f, 0, 1), "buttons", buttons);
	}

	static void InfoScreens()
	{
		MainCamera();
		GameObject next = null;
		// Screens are built from 3 down to 1 so each one's next field points to the screen built
		// before it: InfoScreen1 leads to InfoScreen2, then InfoScreen3, whose next is null. Only
		// InfoScreen1's image starts enabled.
		for (int i = 3; i > 0; i--) {
			GameObject screen = Make("InfoScreen" + i, 0, 0, 0);
			screen.AddComponent<Image>().enabled = i == 1;
			Add<ClickToNext>(screen, "next", next);
			next = screen;
		}
	}

	static void Arena()
	{
		MainCamera();
		GameObject rune = Make("Rune", 0, 0, 0);
		rune.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		rune.AddComponent<Rigidbody>().drag = 2;
		rune.AddComponent<Collider>();
		rune.AddComponent<MeshRenderer>();
		// Each colour child is created under the rune and passed as the matching field.
		Add<Relic>(rune, "blue", Make("Blue", 0, 0, 0, rune.transform), "green", Make("Green", 0, 0, 0, rune.transform), "yellow", Make("Yellow", 0, 0, 0, rune.transform), "red", Make("Red", 0, 0, 0, rune.transform), "purple", Make("Purple", 0, 0, 0, rune.transform));
		Prefab(rune);
		// Two groups of two areas: red and blue at x -7, green and yellow at x 7.
		Add<GameManager>(Make("GameManager", 0, 0, 0), "relicAreas", new[] {
			new GameManager.Arr { arr = new[] { Area(RelicColor.Red, -7, -3), Area(RelicColor.Blue, -7, 3) } },
			new GameManager.Arr { arr = new[] { Area(RelicColor.Green, 7, -3), Area(RelicColor.Yellow, 7, 3) } } });
		Spawner("ItemSpawner", rune, 0, 0, false, 0);
		Spawner("WinningSpawner0", rune, -7, 5, true, 0);
		Spawner("WinningSpawner1", rune, 7, 5, true, 1);
		// Both players share these two templates.
		GameObject fireball = Projectile("Fireball"), snowball = Projectile("Snowball");
		GameObject splash = Make("Splash", 0, 0, 0);
		splash.AddComponent<MeshRenderer>();
		Prefab(splash);
		Player(0, -3, fireball, snowball, splash);
		Player(1, 3, fireball, snowball, splash);
		Pickup(PickupItem.ItemType.Fireball, -3, 2);
		Pickup(PickupItem.ItemType.Snowflake, 3, 2);
		Block("Slope", "Slope", -5, 0, new Vector3(1, 1, 2));
		// A wide trigger at z -10; the returned collider is what gets isTrigger set.
		Block("Water", "WaterCollider", 0, -10, new Vector3(40, 1, 2)).isTrigger = true;
	}

	static RelicArea Area(RelicColor color, float x, float z)
	{
		// The enum's name prefixes the object name, as in RedArea.
		GameObject area = Make(color + "Area", x, 0, z);
		area.transform.localScale = new Vector3(2, 3, 2);
		area.AddComponent<Collider>().isTrigger = true;
		area.AddComponent<MeshRenderer>();
		GameObject pillar = Make(color + "Pillar", x, 0, z);
		pillar.AddComponent<MeshRenderer>();
		GameObject relicPos = Make("RelicPosition", x, 0.75f, z, pillar.transform);
		// elivatedHeight is given as 1f, because a boxed int would not be accepted for a float
		// field.
		return Add<RelicArea>(area, "relicPos", relicPos.transform, "pillar", pillar, "riseSound", Clip("rise"), "runePlacedSound", Clip("rune placed"), "elivatedHeight", 1f, "_relicColor", color);
	}

	static void Spawner(string name, GameObject rune, float x, float y, bool isWinningScreen, int team)
	{
		GameObject spawner = Make(name, x, y, 0);
		// Two spawn points, 1.5 to each side of the spawner along z.
		Make("SpawnPoint", x, y, -1.5f, spawner.transform);
		Make("SpawnPoint", x, y, 1.5f, spawner.transform);
		Add<ItemSpawner>(spawner, "rune", rune, "isWinningScreen", isWinningScreen, "team", team);
	}

	static GameObject[] Sprites(Transform parent)
	{
		GameObject front = Make("Front", parent.position.x, parent.position.y, parent.position.z, parent);
		GameObject back = Make("Back", parent.position.x, parent.position.y, parent.position.z, parent);
		// The back copy is turned 180 degrees about y, facing the opposite way.
		back.transform.localEulerAngles = new Vector3(0, 180, 0);
		front.AddComponent<MeshRenderer>();
		back.AddComponent<MeshRenderer>();
		return new[] { front, back };
	}

	static GameObject Projectile(string name)
	{
		GameObject ball = Make(name, 0, 0, 0);
		// The tag equals the name, so Fireball and Snowball each carry their own tag.
		ball.tag = name;
		ball.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<Collider>();
		Add<LookAtCamera>(ball, "sprites", Sprites(ball.transform));
		ball.AddComponent<PowerRotation>();
		return Prefab(ball);
	}

	static void Player(int nr, float x, GameObject fireball, GameObject snowball, GameObject splash)
	{
		GameObject player = Make("Player" + nr, x, 0, 0);
		player.AddComponent<Rigidbody>();
		player.AddComponent<Collider>();
		// The grab area sits 0.8 to the +x side of the player, stretched 3 high.
		GameObject grabArea = Make("GrabArea", x + 0.8f, 0, 0, player.transform);
		grabArea.transform.localScale = new Vector3(1, 3, 1);
		grabArea.AddComponent<BoxCollider>().isTrigger = true;
		// This length is what GetCurrentAnimatorStateInfo returns once Play has been given Punch.
		grabArea.AddComponent<Animator>().clipLengths["Punch"] = 0.4f;
		GameObject ice = Make("IceCylinder", x, 0, 0, player.transform);
		// The ice renderer starts hidden.
		ice.AddComponent<MeshRenderer>().enabled = false;
		GameObject sprite = Make("Sprite", x, 0, 0, player.transform);
		Add<LookAtCamera>(sprite, "sprites", Sprites(sprite.transform));
		Add<SpriteAnimator>(sprite, "burnSound", Clip("burning"), "animation", Sheets("idle", "walk", "carry", "burning"));
		Add<Movement>(player, "controllerNr", nr);
		player.AddComponent<CarryItems>();
		Add<Combat>(player, "hitSound", Clip("hit"), "punchSound", Clip("miss"));
		Add<Powers>(player, "hitByIceSound", Clip("frozen"), "fireball", fireball, "snowball", snowball, "iceCillinder", ice);
		// The timer is a root, not a child of the player, so FollowObject carries it.
		GameObject timer = Make("Timer" + nr, x, 2, 0);
		Add<FollowObject>(timer, "follow", player.transform);
		Add<AutoReset>(player, "timerText", timer.AddComponent<TextMesh>());
		Add<HitWater>(player, "splash", splash);
	}

	static Array Sheets(params string[] names)
	{
		// The nested type is private, so it is looked up by name; if it is not found,
		// CreateInstance throws on the null type.
		Type type = typeof(SpriteAnimator).GetNestedType("MySpriteAnimator", BindingFlags.NonPublic);
		// The array gets the nested type as its element type, so Set can store it in a field of
		// that array type.
		Array sheets = Array.CreateInstance(type, names.Length);
		for (int i = 0; i < names.Length; i++) {
			// true allows a non-public parameterless constructor.
			object sheet = Activator.CreateInstance(type, true);
			Set(sheet, "spriteSheet", new Texture { name = names[i] });
			Set(sheet, "width", 4);
			Set(sheet, "height", 2);
			sheets.SetValue(sheet, i);
		}
		return sheets;
	}

	static void Pickup(PickupItem.ItemType type, float x, float z)
	{
		GameObject pickup = Make(type + "Pickup", x, 0, z);
		pickup.AddComponent<Collider>().isTrigger = true;
		pickup.AddComponent<PickupItem>().myType = type;
	}

	static Collider Block(string name, string tag, float x, float z, Vector3 scale)
	{
		GameObject block = Make(name, x, 0, z);
		block.tag = tag;
		block.transform.localScale = scale;
		return block.AddComponent<Collider>();
	}
}
