// One test a job of ../shared/jobs.md, then the rules they rest on, through the host's scene and commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test builds a fresh scene through Scene.Build, which resets the shared static loop, so
/// tests must not run side by side, as the assembly attribute ensures.
/// </summary>
public class JobTests
{
	GameController game;

	// The host's scene at that level, after its first step.
	void Begin(int level = 1)
	{
		game = Scene.Build(level);
		PlayerLoop.Step();
	}

	/// <summary>
	/// Formats numbers invariantly so decimals use a dot, as Command parses them, and fails the
	/// test on any rejected line.
	/// </summary>
	void Do(FormattableString line) => Assert.True(Program.Command(game, FormattableString.Invariant(line).Split(' ')));
	static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);
	/// <summary>
	/// Copies made by Instantiate are named with (Clone); the inactive prefabs are never listed by
	/// Active.
	/// </summary>
	static GameObject[] Made(string name) => PlayerLoop.Active().Where(o => o.name == name + "(Clone)").ToArray();
	static Vector3[] Places(string tag) => Tagged(tag).Select(o => o.transform.position).ToArray();
	string Score => game.uiGame.scoreText.text;
	float Health => game.player.GetComponent<PlayerScript>().health;
	bool Armed => game.gun.activeSelf && game.aim.activeSelf && game.shootButton.activeSelf;

	bool InBounds(Vector3 p) => p.x >= game.minX && p.x <= game.maxX && p.y >= game.minY && p.y <= game.maxY && p.z >= game.MinZ && p.z <= game.maxZ;

	[Fact]
	public void StartShowsTheTargetAndSetsUpQuest7()
	{
		Begin(2);
		Assert.Equal("0/7", Score);
		Assert.True(Armed);
		Assert.Equal("EnemyPlane(Clone)", Assert.Single(Tagged("Track")).name);
	}

	[Fact]
	public void MissionLabelIsTheLargestOf4321ThatDividesTheLevel()
	{
		Begin(6);
		MissionLabels labels = game.GetComponent<MissionLabels>();
		Assert.True(labels.Fire_Label.activeSelf);
		Assert.False(labels.Ring_Label.activeSelf || labels.Landing_Label.activeSelf || labels.Truck_Label.activeSelf);
	}

	[Fact]
	public void RingsComeAfterTheStartWaitThenEverySpawnWaitInsideTheBounds()
	{
		Begin();
		Do($"quest 1");
		// With 0.02 s steps, 0.9 s is 45 steps and leaves no ring, and 0.2 s more brings the first
		// one, so it comes at about one second.
		Do($"wait 0.9");
		Assert.Empty(Made("Ring"));
		Do($"wait 0.2");
		Assert.Single(Made("Ring"));
		Do($"wait 5");
		Assert.Equal(2, Made("Ring").Length);
		Assert.All(Made("Ring"), ring => Assert.True(InBounds(ring.transform.position)));
	}

	[Fact]
	public void CargoPointerComesAtAnotherStartPointThanTheLast()
	{
		Begin();
		Do($"quest 2");
		Vector3 last = Assert.Single(Made("Pointer2Departure")).transform.position;
		// Twenty new pointers in a row, each at a StartPoint and each somewhere other than the one
		// before.
		for (int i = 0; i < 20; i++)
		{
			Assert.Contains(last, Places("StartPoint"));
			game.SpawnNewDist();
			Vector3 next = Made("Pointer2Departure").Last().transform.position;
			Assert.NotEqual(last, next);
			last = next;
		}
	}

	[Fact]
	public void WaterBombPutsOutTheFireAndANewOneComesAtAnotherSpot()
	{
		Begin(20);
		Do($"quest 3");
		Assert.True(game.waterSlider.activeSelf && game.waterButton.activeSelf);
		var spots = new System.Collections.Generic.HashSet<Vector3>();
		for (int i = 1; i <= 20; i++)
		{
			Vector3 fire = Assert.Single(Tagged("Fire")).transform.position;
			Assert.Contains(fire, Places("FireSpawnSpot"));
			spots.Add(fire);
			// A zero velocity keeps the player, and so the bomb dropped at it, right on the fire,
			// so they overlap at the next step.
			Do($"player {fire.x} {fire.y} {fire.z} 0 0 0");
			Do($"bomb");
			GameObject bomb = Made("WaterBomb").Last();
			Do($"wait 0.02");
			Assert.False(bomb.activeSelf);
			// Each fire put out adds 3 toward 61: 3, 6, 9 and so on.
			Assert.Equal($"{3 * i}/61", Score);
			Assert.NotEqual(fire, Assert.Single(Tagged("Fire")).transform.position);
		}
		// Twenty fires are enough to have used all three spots.
		Assert.Equal(3, spots.Count);
	}

	// The only spot, though named as the last one, or none at all.
	[Theory]
	[InlineData(1)]
	[InlineData(0)]
	public void FireComesAtTheOnlySpotOrNoneWithoutSpots(int spots)
	{
		// Built without Begin so the spots can be switched off before the first step runs Start.
		game = Scene.Build(1);
		foreach (GameObject spot in Tagged("FireSpawnSpot").Skip(spots))
		{
			spot.SetActive(false);
		}
		PlayerLoop.Step();
		Do($"quest 3");
		// With one spot the fire is there; with none, both lists are empty.
		Assert.Equal(Places("FireSpawnSpot"), Places("Fire"));
	}

	[Fact]
	public void TruckQuestShowsTheGunAndPutsATruckAtAPvoPoint()
	{
		Begin();
		Do($"quest 4");
		Do($"wait 0.02");
		Assert.True(Armed);
		Assert.Contains(Assert.Single(Tagged("Track")).transform.position, Places("PVO_point"));
	}

	[Fact]
	public void PlanesComeAndShotDownLeaveABlastAndAMovingWreckAndScore()
	{
		Begin();
		// Far outside the box, so no plane can touch the player.
		Do($"player 0 3000 3000 0 0 0");
		Do($"quest 5");
		Assert.True(InBounds(Assert.Single(Made("Airplane")).transform.position));
		Do($"wait 4.1");
		Assert.Equal(2, Made("Airplane").Length);
		// Each plane's speed matches the prefab's thrust of 80.
		Assert.All(Made("Airplane"), plane => Assert.Equal(80, plane.GetComponent<Rigidbody>().velocity.magnitude, 3));
		Do($"key F5");
		Do($"wait 0.02");
		Assert.Empty(Made("Airplane"));
		Assert.Equal(2, Made("Blast").Length);
		Assert.All(Made("DeadPlane"), wreck => Assert.Equal(80, wreck.GetComponent<Rigidbody>().velocity.magnitude, 3));
		Assert.Equal("2/4", Score);
	}

	[Fact]
	public void PlaneThatCollidesLeavesABlastAndAReplacementWithNoScore()
	{
		Begin();
		Do($"quest 5");
		GameObject plane = Assert.Single(Made("Airplane"));
		Vector3 p = plane.transform.position;
		// On the plane's centre, the player's radius-10 sphere overlaps the plane's radius-5 one
		// at the next step.
		Do($"player {p.x} {p.y} {p.z} 0 0 0");
		Do($"wait 0.02");
		Assert.Single(Made("Blast"));
		Assert.NotSame(plane, Assert.Single(Made("Airplane")));
		Assert.Equal("0/4", Score);
	}

	// A player standing at 200 is low (below 300), a moving one is not (below 150 only).
	[Theory]
	[InlineData(400, 0, false)]
	[InlineData(200, 0, true)]
	[InlineData(200, 10, false)]
	public void PlaneTurnsTowardThePlayerOr500AboveItWhileThePlayerIsLow(float altitude, float speed, bool climbs)
	{
		Begin();
		Do($"quest 2");
		Do($"player 1000 {altitude} 0 0 0 {speed}");
		// A plane made by hand at (0, 400, 0), with the player 1000 ahead along x.
		GameObject plane = UnityEngine.Object.Instantiate(game.airplane, new Vector3(0, 400, 0), Quaternion.identity);
		Do($"wait 0.02");
		Assert.Equal(-0.5f, plane.GetComponent<Animator>().GetFloat("Blend"), 2);
		Do($"wait 1");
		Vector3 forward = plane.transform.forward;
		Assert.True(forward.x > 0.1f);
		// A forward y above 0.01 means the plane is climbing.
		Assert.Equal(climbs, forward.y > 0.01f);
	}

	Vector3 Turret()
	{
		Do($"quest 6");
		return Assert.Single(Made("PVO")).transform.position;
	}

	/// <summary>
	/// Walks the chain Scene.Build made under the turret's copy down to its tracer particles.
	/// </summary>
	static bool Tracing => Made("PVO")[0].transform.Find("turret_2").Find("particles_shooting (1)").Find("shooting_tril_particles").gameObject.activeSelf;

	[Fact]
	public void TurretLeadsItsShotsAtAFlyingPlayerAboveAndInRangeUntilTheMissionFails()
	{
		Begin();
		Vector3 t = Turret();
		// The player 100 above and 100 ahead of the turret, flying at 150 along x.
		Do($"player {t.x - 100} {t.y + 100} {t.z + 100} 150 0 0");
		Do($"wait 0.02");
		Assert.True(Tracing);
		Do($"wait 1");
		// One second of hits takes 0.1 off a health of 1.
		Assert.Equal(0.9f, Health, 3);
		Do($"wait 6");
		// The failed text with no stars is what PlayerScript shows once health reaches 0.
		Assert.Equal("Mission failed, stars: 0", game.uiGame.completeText.text);
	}

	// Below the turret, or out of its range, the tracer goes and no more shots come.
	[Theory]
	[InlineData(-50, 100)]
	[InlineData(100, 1500)]
	public void TurretStopsWhenThePlayerIsBelowItOrOutOfRange(float up, float away)
	{
		Begin();
		Vector3 t = Turret();
		Do($"player {t.x} {t.y + 100} {t.z + 100} 0 0 0");
		Do($"wait 0.02");
		Assert.True(Tracing);
		// An up of -50 puts the player below the turret; an away of 1500 is beyond its range of
		// 1000.
		Do($"player {t.x} {t.y + up} {t.z + away} 0 0 0");
		Do($"wait 4");
		Assert.False(Tracing);
		float health = Health;
		Do($"wait 4");
		Assert.Equal(health, Health);
	}

	[Fact]
	public void EachEnemyPlaneShotDownScoresAndTheNextComes()
	{
		Begin();
		GameObject enemy = Assert.Single(Tagged("Track"));
		Do($"key F5");
		Do($"wait 0.04");
		Assert.Equal("1/4", Score);
		Assert.NotSame(enemy, Assert.Single(Tagged("Track")));
	}

	[Fact]
	public void ScoreIsCappedAtTheTargetWhichWinsFourSecondsLater()
	{
		Begin();
		// The first 3 gives 3/4; the second would reach 6, but the score stops at 4.
		game.UpdateScore(3);
		Assert.Equal("3/4", Score);
		game.UpdateScore(3);
		Assert.Equal("4/4", Score);
		// The win comes between 3.9 and 4.1 seconds after the target is reached, and it hides the
		// gun.
		Do($"wait 3.9");
		Assert.True(game.gun.activeSelf);
		Assert.False(game.uiGame.completeText.gameObject.activeSelf);
		Do($"wait 0.2");
		Assert.False(game.gun.activeSelf);
		Assert.Equal("Mission complete, stars: 3", game.uiGame.completeText.text);
		// A new quest after the win shows the gun again once 4.1 seconds have passed.
		Do($"quest 4");
		Do($"wait 4.1");
		Assert.True(game.gun.activeSelf);
	}

	[Fact]
	public void ChangingQuestRemovesItsObjectsHidesItsControlsAndStopsItsLoops()
	{
		Begin();
		Do($"quest 1");
		Do($"wait 1.1");
		foreach (string tag in new[] { "Fire", "Baloon", "Pointer" })
		{
			// Stray objects with these tags, not copies of any prefab, show that CleanLevel
			// removes them by tag.
			new GameObject(tag) { tag = tag };
		}
		game.waterSlider.SetActive(true);
		game.waterButton.SetActive(true);
		game.CleanLevel();
		Do($"wait 0.02");
		Assert.All(new[] { "Fire", "Baloon", "Track", "Pointer" }, tag => Assert.Empty(Tagged(tag)));
		Assert.False(Armed || game.waterSlider.activeSelf || game.waterButton.activeSelf);
		// The ring count staying the same over another sixty seconds shows the ring loop has
		// stopped.
		Do($"wait 60");
		int rings = Made("Ring").Length;
		Do($"wait 60");
		Assert.Equal(rings, Made("Ring").Length);
	}

	[Fact]
	public void EscapeQuitsTheHostWhichTellsAndEnds()
	{
		TextWriter console = Console.Out;
		var output = new StringWriter();
		// An unknown line prints the usage, Escape is pressed, and the wait runs the step in which
		// Quit is called, so show is never read.
		Console.SetIn(new StringReader("nonsense\nkey Escape\nwait 0.02\nshow\n"));
		Console.SetOut(output);
		Program.Main(new string[0]);
		Console.SetOut(console);
		Assert.True(Application.quitCalled);
		Assert.Contains("commands:", output.ToString());
		Assert.EndsWith("Application.Quit was called: the game ends.\n", output.ToString());
	}
}
