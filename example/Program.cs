// The host's part of the game, as a console program: builds floors from map files, presses the keys
// read from standard input, runs the frames of the Unity stand-in (stubs/UnityEngine) and prints what
// a player would see.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Turns map lines into one floor's scene; map stays set for Show, which sizes its picture from it.
/// </summary>
public static class Floor {
	// The actions by effect code, as attackText runs them.
	static readonly string[] actions = { "Attack", "Pray", "Worship", "Sacrifice", "Repent", "Ask", "Curse" };
	public static string[] map;

	// One character a cell, rows going down: # wall, P player, E hostile enemy, e passive enemy, A altar,
	// G goal, . floor.
	public static void Build(string[] lines, string nextFloor) {
		map = lines;
		// Made only when no live object has the name, so one still live after a scene change is
		// reused; 20 is the health a new one starts from.
		if (!GameObject.Find("theRNGgods")) new GameObject("theRNGgods").AddComponent<theAllSeeingScript>().initialHealth = 20;
		// Both marks are prefabs, outside the scene: the wall goes to every brush, and the hit
		// mark goes to each enemy and the player.
		var wall = new GameObject("Wall", true) { tag = "Wall" };
		wall.AddComponent<Collider>();
		var hitMark = new GameObject("hitMark", true);
		hitMark.AddComponent<TextMesh>();
		hitMark.AddComponent<hitIndication>();
		// A map needs a P: with none, player stays null and the panel setup below throws.
		playerMovement player = null;
		for (int y = 0; y < map.Length; y++)
			for (int x = 0; x < map[y].Length; x++) {
				// Rows go down the screen, so y is negated: the cell in row 1, column 2 sits at
				// (2, -1).
				var at = new Vector3(x, -y);
				// Any other character, '.' included, places nothing.
				switch (map[y][x]) {
				case '#':
					var brush = new GameObject("brush");
					brush.transform.position = at;
					brush.AddComponent<paintWalls>().wall = wall;
					break;
				case 'A':
					Solid("altar", "Wall", at).AddComponent<altar>();
					break;
				case 'G':
					Solid("goal", "Untagged", at).AddComponent<goal>().nextFloor = nextFloor;
					break;
				case 'E':
				case 'e':
					var foe = Solid("enemy", "Enemy", at).AddComponent<enemy>();
					foe.passive = map[y][x] == 'e';
					foe.startHealth = foe.health = 3;
					foe.damage = 1;
					foe.hitMark = hitMark;
					break;
				case 'P':
					player = Solid("Player", "Player", at).AddComponent<playerMovement>();
					player.cursorPrefab = new GameObject("cursor", true);
					player.hitMark = hitMark;
					break;
				}
			}
		// Effect codes index actions: the fight panel lists Attack, Pray, Sacrifice and Curse, and
		// the altar panel lists Worship, Repent and Ask.
		player.fightPanel = Panel("Fight", 0, 1, 3, 6);
		player.altarPanel = Panel("Altar", 2, 4, 5);
		// A bare object, hidden at first; Show prints the target prompt only while it is active.
		player.confirmPanel = new GameObject("Confirm");
		player.confirmPanel.SetActive(false);
		var hud = new GameObject("HUD").AddComponent<HUD>();
		hud.healthBar = new GameObject("health").AddComponent<Image>();
		hud.karmaBar = new GameObject("karma").AddComponent<Image>();
		hud.critBar = new GameObject("crit").AddComponent<Image>();
	}

	static GameObject Solid(string name, string tag, Vector3 at) {
		var thing = new GameObject(name) { tag = tag };
		thing.transform.position = at;
		thing.AddComponent<Collider>();
		thing.AddComponent<lockToGrid>();
		return thing;
	}

	/// <summary>
	/// Option n sits at y = -n, and the arrow marks the option whose y it shares; panels start
	/// hidden.
	/// </summary>
	static GameObject Panel(string name, params int[] effects) {
		var panel = new GameObject(name).AddComponent<attackPanel>();
		panel.arrow = new GameObject("arrow").AddComponent<RectTransform>();
		panel.options = effects.Select((effect, row) => {
			var option = new GameObject(actions[effect]);
			var text = option.AddComponent<attackText>();
			text.attackName = actions[effect];
			text.effect = effect;
			var place = option.AddComponent<RectTransform>();
			place.position = new Vector3(0, -row);
			return place;
		}).ToArray();
		panel.gameObject.SetActive(false);
		return panel.gameObject;
	}
}

public static class Program {
	static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode> {
		{ "w", KeyCode.W }, { "a", KeyCode.A }, { "s", KeyCode.S }, { "d", KeyCode.D }, { "enter", KeyCode.Return }, { "esc", KeyCode.Escape } };

	public static void Main(string[] maps) {
		string ended = null;
		// Scene names are map paths: a goal leads to the next path, and the last floor's goal
		// leads to mainMenu; a name not among the paths ends the run.
		Engine.loadScene = name => {
			int i = Array.IndexOf(maps, name);
			if (i < 0) ended = name;
			else Floor.Build(File.ReadAllLines(name), i + 1 < maps.Length ? maps[i + 1] : "mainMenu");
		};
		Engine.loadScene(maps[0]);
		// One frame runs every Start before the first picture.
		Engine.Frame();
		Show();
		// A null separator splits on any whitespace; tokens that are not keys are skipped.
		foreach (var token in Console.In.ReadToEnd().Split((char[])null, StringSplitOptions.RemoveEmptyEntries)) {
			if (!keys.TryGetValue(token, out var key)) continue;
			Input.Press(key);
			// The slide of 0.2 a frame settles within 0.05 in 14 frames.
			for (int i = 0; i < 20 && ended == null; i++) Engine.Frame();
			// The run stops on the scene change, printing the name instead of another picture.
			if (ended != null) {
				Console.WriteLine(ended);
				return;
			}
			Console.WriteLine("> " + token);
			Show();
		}
	}

	static void Show() {
		var grid = Floor.map.Select(row => new string('.', row.Length).ToCharArray()).ToArray();
		void Put(Transform at, char c) {
			// Positions round to the nearest cell and y is negated back to a row; anything outside
			// the map is not drawn.
			int x = Mathf.RoundToInt(at.position.x), y = -Mathf.RoundToInt(at.position.y);
			if (y >= 0 && y < grid.Length && x >= 0 && x < grid[y].Length) grid[y][x] = c;
		}
		foreach (var thing in Object.FindObjectsOfType<Collider>()) {
			var foe = thing.gameObject.GetComponent<enemy>();
			var shrine = thing.gameObject.GetComponent<altar>();
			// Enemy, altar (a once broken), goal and player get letters; any other collider, walls
			// included, shows as '#', and a later one in a cell overwrites an earlier one.
			Put(thing.transform, foe ? (foe.passive ? 'e' : 'E') : shrine ? (shrine.broken ? 'a' : 'A')
				: thing.gameObject.GetComponent<goal>() ? 'G' : thing.tag == "Player" ? 'P' : '#');
		}
		var cursor = GameObject.Find("cursor");
		// Drawn after the colliders, so the cursor covers the enemy under it.
		if (cursor) Put(cursor.transform, '*');
		foreach (var row in grid) Console.WriteLine(new string(row));
		var gods = GameObject.Find("theRNGgods").GetComponent<theAllSeeingScript>();
		var hud = Object.FindObjectsOfType<HUD>()[0];
		Console.WriteLine($"health {gods.health}/{gods.initialHealth}  karma {gods.karma}  luck {gods.luck}+{gods.luckBoost}  attack {gods.attack}");
		Console.WriteLine($"HUD: health {hud.healthBar.fillAmount:0.00}  karma {hud.karmaBar.fillAmount:0.00}  crit {hud.critBar.fillAmount:0.00}");
		foreach (var panel in Object.FindObjectsOfType<attackPanel>())
			Console.WriteLine(panel.gameObject.name + ": " + string.Join("  ", panel.options.Select(option =>
				(option.position.y == panel.arrow.position.y ? "> " : "") + option.gameObject.GetComponent<attackText>().attackName)));
		if (GameObject.Find("Confirm")) Console.WriteLine("Pick an enemy (*): W and S, Return strikes, Escape goes back");
		// Line breaks become spaces, so a crit marker prints as one line.
		foreach (var mark in Object.FindObjectsOfType<TextMesh>()) Console.WriteLine("marker: " + mark.text.Replace("\n", " "));
	}
}
