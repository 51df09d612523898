/*
 * Plays the game under xUnit through the example's Floor.Build, pressed keys and stub frames,
 * checking cells, stats, panels and markers. Play empties the scene, builds a map whose goal leads
 * to "next" and runs one frame so each Start has run; loadScene only records the name in loaded,
 * so a scene change clears the scene and builds nothing. Keys gives each pressed key 20 frames,
 * and Random.InitState seeds fix rolls and wanders. The engine's state is static and shared, so
 * the tests run one at a time.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static UnityEngine.KeyCode;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game played through the example's floor builder, keys and frames.
public class GameTests {
	static string loaded;
	static theAllSeeingScript gods => GameObject.Find("theRNGgods").GetComponent<theAllSeeingScript>();
	/// <summary>
	/// Found by name among active objects, so a disabled player is skipped in favour of an active
	/// copy.
	/// </summary>
	static playerMovement player => GameObject.Find("Player").GetComponent<playerMovement>();
	static enemy[] enemies => Object.FindObjectsOfType<enemy>();

	static void Play(params string[] map) {
		Engine.Reset();
		loaded = null;
		Engine.loadScene = name => loaded = name;
		Floor.Build(map, "next");
		Engine.Frame();
	}

	static void Keys(params KeyCode[] keys) {
		foreach (var key in keys) {
			Input.Press(key);
			for (int i = 0; i < 20; i++) Engine.Frame();
		}
	}

	/// <summary>
	/// y is left negative, so row 1 of a map reads as -1.
	/// </summary>
	static (int, int) Cell(Component thing) => (Mathf.RoundToInt(thing.transform.position.x), Mathf.RoundToInt(thing.transform.position.y));

	[Fact]
	public void MoveStepsOneCellAndAWallStopsItWithoutATurn() {
		Play("####", "#P.#", "####");
		int turns = 0;
		// turn is static, so the counter is removed again before the test ends, keeping it out of
		// later tests.
		playerMovement.ADelegate count = () => turns++;
		playerMovement.turn += count;
		Input.Press(D);
		// One frame sets the target a cell to the right and moves the player 0.2 toward it, from 1
		// to 1.2.
		Engine.Frame();
		Assert.Equal(new Vector3(2, -1), player.target);
		Assert.Equal(1.2f, player.transform.position.x, 3);
		// Neither press takes the player past the wall at x 3, and neither adds a turn.
		Keys(D, D);
		playerMovement.turn -= count;
		Assert.Equal((2, -1), Cell(player));
		Assert.Equal(1, turns);
	}

	[Fact]
	public void HostileEnemyChasesThePlayerAndPassiveOneWanders() {
		Play("#######", "#P...E#", "#######");
		Keys(D);
		// The hostile enemy comes one cell toward the player, from 5 to 4.
		Assert.Equal((4, -1), Cell(enemies[0]));
		Play("#######", "#P..e.#", "#######");
		Random.InitState(1);	// wanders right
		Keys(D);
		Assert.Equal((5, -1), Cell(enemies[0]));
	}

	[Fact]
	public void EnemyStepsIntoThePlayersTargetOrThePlayerForDamage() {
		Play("######", "#P.E.#", "######");
		Keys(D);
		// Health starts at 20 and each press costs the enemy's damage of 1, yet the enemy ends
		// where it began.
		Assert.Equal(19, gods.health);
		Keys(A);
		Assert.Equal(18, gods.health);
		Assert.Equal((3, -1), Cell(enemies[0]));
	}

	[Fact]
	public void EnemySightStopsAtWallsAndGizmosDrawTheSameRays() {
		Play("#####", "#.P.#", "#E#.#", "#####");	// only the second ray, up first, gets through
		Assert.Equal(Color.green, Gizmos.color);
		Assert.Contains(new Vector3(2, -1), Gizmos.drawn);
		Play("#######", "#P.#E.#", "#######");
		Assert.Equal(Color.red, Gizmos.color);
		Random.InitState(1);	// wanders right
		Keys(D);
		Assert.Equal((5, -1), Cell(enemies[0]));
	}

	[Fact]
	public void FightMenuOpensOnAnEnemyAndItsArrowIsClamped() {
		Play("####", "#PE#", "####");
		Keys(D);
		var menu = player.fightPanel.GetComponent<attackPanel>();
		Assert.True(menu.gameObject.activeSelf);
		Assert.Equal((1, -1), Cell(player));
		// W on the top row stays there, so S lands on row 1.
		Keys(W, S);
		Assert.Equal(menu.options[1].position.y, menu.arrow.position.y);
		Keys(S, S, S);
		Assert.Equal(menu.options[3].position.y, menu.arrow.position.y);
		Keys(W, Return);	// Sacrifice
		Assert.Equal(40, gods.karma);
		Assert.False(menu.gameObject.activeSelf);
		Keys(D, Escape);
		Assert.False(menu.gameObject.activeSelf);
	}

	[Fact]
	public void AttackPicksAnEnemyAndStrikesIt() {
		Engine.Reset();
		Floor.Build(new[] { "####", "#PE#", "####" }, "next");
		// A copy of the player takes its place last, so the panels update before it, as Unity's order allows.
		var first = GameObject.Find("Player");
		Object.Instantiate(first, first.transform.position, Quaternion.identity);
		first.SetActive(false);
		Engine.Frame();
		gods.luckBoost = 100;
		// Return picks Attack, and Escape goes back to the fight panel with no cursor yet.
		Keys(D, Return, Escape);
		Assert.True(player.fightPanel.activeSelf);
		Assert.False(GameObject.Find("cursor"));
		Keys(Return);
		Assert.Equal((2, -1), Cell(GameObject.Find("cursor").transform));
		Keys(Return);
		Assert.InRange(enemies[0].health, 1, 2);
		Assert.False(GameObject.Find("cursor"));
		enemies[0].health = 1;
		gods.luckBoost = 100;
		Keys(D, Return, Return);
		Assert.Empty(enemies);
		// Killing a hostile enemy raises karma from 50 to 60.
		Assert.Equal(60, gods.karma);
	}

	[Fact]
	public void KillingAPassiveEnemyHealsButCostsKarma() {
		Play("####", "#Pe#", "####");
		enemies[0].health = 1;
		gods.luckBoost = 100;
		Keys(D, Return);
		Random.InitState(0);	// its last wander goes into a wall
		Keys(Return);
		Assert.Empty(enemies);
		// The kill moves health from 20 to 25, luck from 1 to 6 and karma from 50 to 40.
		Assert.Equal((25, 6, 40), (gods.health, gods.luck, gods.karma));
	}

	[Fact]
	public void CursorWrapsAndSkipsEmptySides() {
		Play("#####", "##E##", "#EP.#", "#####");
		Keys(W, Return);
		var cursor = GameObject.Find("cursor").transform;
		Assert.Equal((2, -1), Cell(cursor));
		Keys(S);
		Assert.Equal((1, -2), Cell(cursor));
		Keys(S);
		Assert.Equal((2, -1), Cell(cursor));
		Keys(W);
		Assert.Equal((1, -2), Cell(cursor));
	}

	[Fact]
	public void HitRollNeedsLuckCritsAbove70AndUsesTheBoostUp() {
		Play("####", "#PE#", "####");
		var foe = enemies[0];
		foe.health = 10;
		gods.luck = 0;
		// Called directly: with luck 0 and no boost the hit misses.
		player.attack();
		player.hit();
		Assert.Equal(10, foe.health);
		gods.luckBoost = 100;
		Random.InitState(1);	// rolls 24
		player.hit();
		Assert.Equal((9, 0), (foe.health, gods.luckBoost));
		// The landed hit spent the boost, so it is set again before the crit roll, which takes 2
		// health.
		gods.luckBoost = 100;
		Random.InitState(0);	// rolls 72
		player.hit();
		Assert.Equal(7, foe.health);
	}

	// Runs an option by its effect code, as Return on the panel does.
	static void Choose(int effect) => Object.FindObjectsOfType<attackText>().First(option => option.effect == effect).executeAttack();

	[Fact]
	public void PrayersChangeTheGodsByTheirRulesAndEndTheTurn() {
		Play("###", "#P#", "###");
		var g = gods;
		int turns = 0;
		playerMovement.ADelegate count = () => turns++;
		playerMovement.turn += count;
		Choose(1);	// pray
		Assert.Equal((50, 48), (g.luckBoost, g.karma));
		g.karma = 65;
		Choose(2);	// worship
		Choose(2);
		Assert.Equal(70, g.karma);
		g.karma = 29;
		Choose(4);	// repent
		Assert.Equal(50, g.karma);
		Choose(4);
		Assert.Equal(70, g.karma);
		g.health = 15;
		Choose(5);	// ask
		Assert.Equal(20, g.health);
		g.karma = 5;
		Choose(3);	// sacrifice
		Assert.Equal((0, 19, 100), (g.karma, g.health, g.luckBoost));
		g.karma = 50;
		Choose(6);	// curse
		playerMovement.turn -= count;
		// Each of the eight Choose calls ended one turn: one pray, two worships, two repents, one
		// ask, one sacrifice and one curse.
		Assert.Equal((0, 8), (g.karma, turns));
	}

	[Fact]
	public void GodsStartWithTheirStatsAndFollowTheKarmaRules() {
		Play("###", "#P#", "###");
		var g = gods;
		Assert.Equal((20, 1, 0, 50, 1), (g.health, g.luck, g.luckBoost, g.karma, g.attack));
		// The next frame applies the karma rules: at 90, attack rises to 5 and the boost fills to
		// 100; at 50, attack is back to 1.
		g.karma = 90;
		Engine.Frame();
		Assert.Equal((20, 5, 100), (g.health, g.attack, g.luckBoost));
		g.karma = 50;
		Engine.Frame();
		Assert.Equal(1, g.attack);
		g.karma = 0;
		g.luckBoost = 0;
		Engine.Frame();
		Assert.Equal((1, 5, 100), (g.health, g.attack, g.luckBoost));
	}

	[Fact]
	public void AltarOpensUntilItIsBroken() {
		Play("####", "#PA#", "####");
		var shrine = Object.FindObjectsOfType<altar>()[0];
		Keys(D);
		Assert.True(player.altarPanel.activeSelf && shrine.beingUsed);
		Keys(Escape);
		Assert.False(player.altarPanel.activeSelf || shrine.beingUsed);
		// Return on the altar panel's first option, Worship, raises karma to 55 and breaks the
		// altar.
		Keys(D, Return);	// Worship
		Assert.Equal(55, gods.karma);
		Assert.True(shrine.broken);
		Keys(D);
		Assert.False(player.altarPanel.activeSelf);
	}

	[Fact]
	public void DamageShowsARedMarkerAndOnlyBelowZeroLoadsTheMenu() {
		Play("###", "#P#", "###");
		// 20 damage leaves 0 health, which loads nothing; one more goes below zero and loads
		// mainMenu rather than the floor's next.
		player.takeDamage(20);
		Engine.Frame();
		Assert.Null(loaded);
		Assert.Equal(new Color32(242, 25, 25, 255), Object.FindObjectsOfType<TextMesh>()[0].color);
		player.takeDamage(1);
		Engine.Frame();
		Assert.Equal("mainMenu", loaded);
	}

	[Fact]
	public void GoalLoadsTheNextFloorAndTheGodsKeepTheirStats() {
		Play("####", "#PG#", "####");
		gods.karma = 70;
		Keys(D);
		Assert.Equal("next", loaded);
		// loadScene only records the name, so the floor is gone and nothing replaces it until it
		// is built by hand.
		Assert.Empty(Object.FindObjectsOfType<playerMovement>());
		Floor.Build(new[] { "###", "#P#", "###" }, "mainMenu");
		Engine.Frame();
		// The gods object survives the change and keeps karma 70 and full health.
		Assert.Equal((70, 20), (gods.karma, gods.health));
	}

	[Fact]
	public void HudFillsFromTheGodsStats() {
		Play("###", "#P#", "###");
		gods.health = 10;
		gods.karma = 25;
		gods.luckBoost = 49;
		Engine.Frame();
		var hud = Object.FindObjectsOfType<HUD>()[0];
		// Health 10 of the starting 20 fills half, and karma 25 fills a quarter.
		Assert.Equal((.5f, .25f, .5f), (hud.healthBar.fillAmount, hud.karmaBar.fillAmount, hud.critBar.fillAmount));
	}

	[Fact]
	public void HitMarkersShowTheirDamageDriftUpAndGoAfter60Frames() {
		Play("####", "#PE#", "####");
		enemies[0].takeDamage(1, true);
		player.takeDamage(2);
		Engine.Frame();
		var marks = Object.FindObjectsOfType<TextMesh>();
		Assert.Equal(new[] { "Crit!\n1", "2" }, marks.Select(m => m.text));
		float y = marks[0].transform.position.y;
		for (int i = 1; i < 60; i++) Engine.Frame();
		// The marker climbs 0.02 in each of the 59 frames after the first and is gone one frame
		// later.
		Assert.Equal(y + 59 * .02f, marks[0].transform.position.y, 3);
		Engine.Frame();
		Assert.Empty(Object.FindObjectsOfType<TextMesh>());
	}

	[Fact]
	public void LockToGridSnapsOnlyAtTimeZeroAndPaintWallsFillsEmptyCells() {
		Engine.Reset();
		var block = new GameObject("block").AddComponent<lockToGrid>().transform;
		block.position = new Vector3(.4f, 1.6f);
		Engine.Frame();
		// In its first frame, at time 0, lockToGrid rounds (0.4, 1.6) to (0, 2); a frame later the
		// time has moved on and the position stays.
		Assert.Equal(new Vector3(0, 2), block.position);
		block.position = new Vector3(.4f, 1.6f);
		Engine.Frame();
		Assert.Equal(new Vector3(.4f, 1.6f), block.position);
		Play("###", "#P#", "###");
		Engine.Frame();
		Assert.Equal(8, Object.FindObjectsOfType<Collider>().Count(c => c.tag == "Wall"));
	}

	[Fact]
	public void EventManagerTurnFiresOnW() {
		Engine.Reset();
		new GameObject("events").AddComponent<EventManager>();
		int turns = 0;
		EventManager.ADelegate count = () => turns++;
		EventManager.turn += count;
		Keys(S);
		Assert.Equal(0, turns);
		Keys(W);
		EventManager.turn -= count;
		Assert.Equal(1, turns);
	}
}
