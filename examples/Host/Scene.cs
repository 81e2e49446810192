// The host's part of the game: builds in code the scene that Unity would load, with the names, tags and
// inspector values that the scripts look up. The values are the host's own picks.
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
	/// <summary>
	/// The water-bomb prefab, set by Build, which the host's bomb command copies at the player's
	/// position.
	/// </summary>
	public static GameObject waterBomb;

	// An empty loop, then the scene; it starts at the first step.
	public static GameController Build(int level)
	{
		// Clears objects, waits, keys and the quit flag left by any earlier Build, so tests can
		// build again and again.
		PlayerLoop.Reset();
		MApplication.CurrentLevel = level;

		// The player: a solid sphere of radius 10 with a body, starting at (0, 400, -400).
		GameObject player = new GameObject("Example");
		player.AddComponent<Rigidbody>();
		Sphere(player, 10, false);
		player.AddComponent<PlayerScript>();
		player.transform.position = new Vector3(0, 400, -400);

		// Three of each spot, in rows at z = 300 or -300 with x spaced 100 apart; for i = 2,
		// FireSpawnSpot_2 is at (200, 0, 300). They are active roots, so tag searches find them.
		for (int i = 1; i <= 3; i++)
		{
			Child(null, "FireSpawnSpot_" + i, "FireSpawnSpot").transform.position = new Vector3(100 * i, 0, 300);
			Child(null, "StartPoint_" + i, "StartPoint").transform.position = new Vector3(-100 * i, 0, 300);
			Child(null, "PVO_point_" + i, "PVO_point").transform.position = new Vector3(100 * i, 0, -300);
			Child(null, "Destination_" + i, "Destination").transform.position = new Vector3(-100 * i, 0, -300);
		}

		GameObject ui = Child(null, "UIGame");
		UIGame uiGame = ui.AddComponent<UIGame>();
		uiGame.scoreText = Child(ui, "Score").AddComponent<Text>();
		// Starts inactive; UIGame.Complete turns it on.
		uiGame.completeText = Inactive(ui, "Complete").AddComponent<Text>();

		// Named GameController because PlayerScript finds it by that name.
		GameObject controller = Child(null, "GameController");
		controller.transform.position = new Vector3(0, 500, 500);
		GameController game = controller.AddComponent<GameController>();
		game.player = player;
		game.uiGame = uiGame;
		// The box the tests check rings and planes against: x and z from -500 to 500, y from 300
		// to 600.
		game.minX = -500;
		game.maxX = 500;
		game.minY = 300;
		game.maxY = 600;
		game.MinZ = -500;
		game.maxZ = 500;
		game.gun = Child(ui, "gun");
		game.aim = Child(ui, "aim");
		game.shootButton = Child(ui, "shootButton");
		game.waterSlider = Child(ui, "waterSlider");
		game.waterButton = Child(ui, "waterButton");
		game.chooseLevel = Child(ui, "chooseLevel");

		MissionLabels labels = controller.AddComponent<MissionLabels>();
		labels.Ring_Label = Inactive(ui, "Ring_Label");
		labels.Landing_Label = Inactive(ui, "Landing_Label");
		labels.Fire_Label = Inactive(ui, "Fire_Label");
		labels.Truck_Label = Inactive(ui, "Truck_Label");

		// Prefabs: inactive roots.
		game.ring = Inactive(null, "Ring");
		// A trigger of radius 20: a water bomb (a trigger of radius 2) meets it once their centres
		// are less than 22 apart.
		game.Fire = Inactive(null, "Fire", "Fire");
		game.Fire.AddComponent<FireScript>();
		Sphere(game.Fire, 20, true);
		game.Pointer2Departure = Inactive(null, "Pointer2Departure", "Pointer");
		// Tagged Track like the enemy plane, so the tests count both under one tag.
		game.truck = Inactive(null, "Truck", "Track");
		game.airplane = Plane("Airplane", "Untagged");
		game.enemyPlane = Plane("EnemyPlane", "Track");

		game.pvo = Inactive(null, "PVO");
		PVO_script turret = game.pvo.AddComponent<PVO_script>();
		turret.bullethit = Inactive(null, "BulletHit");
		turret.playerDistanceThroushold = 1000;
		turret.bulletSpeed = 500;
		turret.randomElement = 1;
		// Builds turret_2, then particles_shooting (1), then an inactive shooting_tril_particles,
		// the chain the tests walk by name.
		Inactive(Child(Child(game.pvo, "turret_2"), "particles_shooting (1)"), "shooting_tril_particles");

		waterBomb = Inactive(null, "WaterBomb");
		waterBomb.AddComponent<waterbomb_script>();
		Sphere(waterBomb, 2, true);
		return game;
	}

	/// <summary>
	/// One prefab for both plane kinds. Blast and DeadPlane are separate inactive roots, not
	/// children, so a copied plane's script still points at these shared prefabs.
	/// </summary>
	static GameObject Plane(string name, string tag)
	{
		GameObject plane = Inactive(null, name, tag);
		warplane_truck_script script = plane.AddComponent<warplane_truck_script>();
		script.thrust = 80;
		plane.AddComponent<Rigidbody>();
		script.myAnim = plane.AddComponent<Animator>();
		Sphere(plane, 5, false);
		script.blast = Inactive(null, "Blast");
		script.deadPlane = Inactive(null, "DeadPlane");
		script.deadPlane.AddComponent<Rigidbody>();
		Child(plane, "Plane_Dev_v1");
		return plane;
	}

	static GameObject Child(GameObject parent, string name, string tag = "Untagged")
	{
		GameObject child = new GameObject(name) { tag = tag };
		child.transform.SetParent(parent?.transform);
		return child;
	}

	/// <summary>
	/// Inactive roots serve as prefabs: they are left out of searches and steps until copied.
	/// </summary>
	static GameObject Inactive(GameObject parent, string name, string tag = "Untagged")
	{
		GameObject inactive = Child(parent, name, tag);
		inactive.SetActive(false);
		return inactive;
	}

	static void Sphere(GameObject owner, float radius, bool isTrigger)
	{
		Collider collider = owner.AddComponent<Collider>();
		collider.radius = radius;
		collider.isTrigger = isTrigger;
	}
}
