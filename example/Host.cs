// The host's part: what the game and its mod loader do for the mod. It builds a small world, loads the mod,
// spawns the player, then hands each typed line to the game console, or to the window through the engine.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using BuildShare;
using HarmonyLib;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host {
	public const long PlayerID = 1;
	public static readonly Vector3 Start = new Vector3(100f, 10f, 100f);

	public static void Main(string[] args) {
		BuildWorld();
		Load(args);
		Player.m_localPlayer.OnSpawned();
		string line;
		while ((line = System.Console.ReadLine()) != null) {
			try {
				Run(line);
			} catch (Exception e) {
				System.Console.WriteLine(e);
			}
		}
	}

	/// <summary>
	/// Calls the mod's entry as the loader does and waits until its patches are in.
	/// </summary>
	public static void Load(string[] args) {
		CR_BuildShare.Main(args);
		MethodBase onSpawned = AccessTools.Method(typeof(Player), "OnSpawned");
		MethodBase inputText = AccessTools.Method(typeof(Console), "InputText");
		while (Harmony.GetPatchInfo(onSpawned) == null || Harmony.GetPatchInfo(inputText) == null) {
			Thread.Sleep(50);
		}
	}

	/// <summary>
	/// Verbs: goto x y z [yaw], click x y, type x y text, screen, look [radius]; any other line goes to the game console.
	/// </summary>
	public static void Run(string line) {
		string[] words = line.Split(' ');
		Transform player = Player.m_localPlayer.transform;
		if (words[0] == "goto") {
			player.position = new Vector3(Number(words[1]), Number(words[2]), Number(words[3]));
			player.eulerAngles = new Vector3(0f, words.Length > 4 ? Number(words[4]) : 0f, 0f);
		} else if (words[0] == "click") {
			GUI.Click(Number(words[1]), Number(words[2]));
		} else if (words[0] == "type") {
			GUI.Type(Number(words[1]), Number(words[2]), string.Join(" ", words.Skip(3)));
		} else if (words[0] == "screen") {
			GUI.Print(System.Console.Out);
		} else if (words[0] == "look") {
			Look(words.Length > 1 ? Number(words[1]) : 20f);
		} else {
			Console.instance.m_input.text = line;
			Console.instance.InputText();
		}
	}
	private static float Number(string word) {
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// One line for each thing with a body near the player.
	/// </summary>
	public static void Look(float radius) {
		Vector3 center = Player.m_localPlayer.transform.position;
		foreach (GameObject thing in Object.FindObjectsOfType<GameObject>()) {
			Transform transform = thing.transform;
			if (transform.parent != null || Vector3.Distance(transform.position, center) > radius || (thing.GetComponent<Renderer>() == null && thing.GetComponentInChildren<Collider>() == null)) {
				continue;
			}
			string text = thing.name + " at " + transform.position + " yaw " + Math.Round(transform.eulerAngles.y) % 360;
			Piece piece = thing.GetComponent<Piece>();
			if (piece != null) {
				text += " creator " + piece.m_creator;
			}
			PrivateArea ward = thing.GetComponent<PrivateArea>();
			if (ward != null) {
				text += " owner " + ward.m_owner;
			}
			Renderer renderer = thing.GetComponent<Renderer>();
			if (renderer != null) {
				text += " emission " + renderer.materials[0].GetColor("_EmissionColor");
			}
			WearNTear wear = thing.GetComponent<WearNTear>();
			if (wear != null) {
				text += " wear support " + wear.m_noSupportWear + " roof " + wear.m_noRoofWear;
			}
			System.Console.WriteLine(text);
		}
	}

	/// <summary>
	/// Empties the world and builds it anew: the game's objects, its prefabs, the player at Start and, around
	/// the player, pieces of a small hut (one wall by another player), a far floor and some flora.
	/// </summary>
	public static void BuildWorld() {
		foreach (GameObject old in Object.FindObjectsOfType<GameObject>()) {
			Object.Destroy(old);
		}
		GameObject game = new GameObject("Game");
		Console.instance = game.AddComponent<Console>();
		Console.instance.m_input = game.AddComponent<InputField>();
		Game.instance = game.AddComponent<Game>();
		Game.instance.m_profile = new PlayerProfile("Tester");
		ZNetScene.instance = game.AddComponent<ZNetScene>();
		Prefab("wood_floor", Piece.PieceCategory.Building);
		Prefab("wood_wall", Piece.PieceCategory.Building);
		Prefab("fire_pit", Piece.PieceCategory.Misc).AddComponent<Fireplace>();
		Prefab("piece_workbench", Piece.PieceCategory.Crafting).AddComponent<CraftingStation>().m_name = "$piece_workbench";
		Prefab("guard_stone", Piece.PieceCategory.Furniture).AddComponent<PrivateArea>();
		Prefab("raise", Piece.PieceCategory.Misc);

		Player.m_localPlayer = new GameObject("Player").AddComponent<Player>();
		Player.m_localPlayer.m_playerID = PlayerID;
		Player.m_localPlayer.transform.position = Start;
		Place("wood_floor", 0f, 0f, 2f, 0f, PlayerID);
		Place("wood_floor", 2f, 0f, 2f, 0f, PlayerID);
		Place("wood_wall", 0f, 1f, 4f, 90f, PlayerID);
		Place("wood_wall", 2f, 1f, 4f, 90f, 2);
		Place("fire_pit", -2f, 0f, 2f, 0f, PlayerID);
		Place("piece_workbench", 3f, 0f, 0f, 180f, PlayerID);
		Place("guard_stone", -3f, 0f, 0f, 0f, PlayerID).GetComponent<PrivateArea>().Setup("Tester");
		Place("raise", 0f, -0.5f, -3f, 0f, PlayerID);
		Place("wood_floor", 0f, 0f, 15f, 0f, PlayerID);

		GameObject tree = new GameObject("Beech1");
		tree.transform.position = Start + new Vector3(6f, 0f, 5f);
		GameObject trunk = new GameObject("trunk");
		trunk.AddComponent<Collider>();
		trunk.transform.SetParent(tree.transform);
		trunk.transform.position = tree.transform.position;
		GameObject rock = new GameObject("rock4_coast");
		rock.AddComponent<Collider>();
		rock.transform.position = Start + new Vector3(-6f, 0f, 5f);
		GameObject bush = new GameObject("Bush01");
		bush.AddComponent<Collider>();
		bush.transform.position = Start + new Vector3(0f, 0f, -7f);
	}
	private static GameObject Prefab(string name, Piece.PieceCategory category) {
		GameObject prefab = GameObject.CreatePrefab(name);
		prefab.AddComponent<Piece>().m_category = category;
		prefab.AddComponent<WearNTear>();
		prefab.AddComponent<Collider>();
		prefab.AddComponent<Renderer>().materials = new Material[] { new Material("_EmissionColor") };
		ZNetScene.instance.m_prefabs.Add(prefab);
		return prefab;
	}
	private static GameObject Place(string prefab, float x, float y, float z, float yaw, long creator) {
		GameObject piece = Object.Instantiate(ZNetScene.instance.GetPrefab(prefab), Start + new Vector3(x, y, z), Quaternion.Euler(new Vector3(0f, yaw, 0f)));
		piece.GetComponent<Piece>().SetCreator(creator);
		return piece;
	}
}
