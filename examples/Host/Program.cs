// The host: builds the scene, starts it and takes typed commands, one a line, as the player's buttons
// and keys would; see README.md.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Printed after every line that Command rejects, whether the first word is unknown or its
	/// arguments are wrong.
	/// </summary>
	const string usage = "commands: quest N (1-7) | wait S | key Escape|F5 | player X Y Z VX VY VZ | bomb | show";

	public static void Main(string[] args)
	{
		// The level comes from the first argument, else 1; a non-number there makes int.Parse
		// throw. The first Step runs Start on every active behaviour before any command is read.
		GameController game = Scene.Build(args.Length > 0 ? int.Parse(args[0]) : 1);
		PlayerLoop.Step();
		string line;
		// Reading stops at end of input or once Quit was called; the flag is checked before each
		// read, so no line after the step that quits is run.
		while (!Application.quitCalled && (line = Console.ReadLine()) != null)
		{
			if (!Command(game, line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
			{
				Console.WriteLine(usage);
			}
		}
		if (Application.quitCalled)
		{
			Console.WriteLine("Application.Quit was called: the game ends.");
		}
	}

	// False for a line it doesn't know.
	public static bool Command(GameController game, string[] words)
	{
		// Every word after the first becomes a number, or NaN if it is not one, so each guard
		// below can check count and range; NaN fails every comparison, so "quest x" is refused.
		float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
		// Order matters: quest N calls entry N-1, so "quest 3" calls Quet3_Fires.
		Action[] quests = { game.Quet1_Rings, game.Quet2_CargoDelivery, game.Quet3_Fires, game.Quet4_Trucks, game.Quest5_Destroy_planes, game.Quest6_Destroy_PVO, game.Quest7_Plane_vsPlane };
		Transform player = game.player.transform;
		switch (words.FirstOrDefault())
		{
			// The % 1 test refuses fractions such as "quest 2.5".
			case "quest" when numbers.Length == 1 && numbers[0] >= 1 && numbers[0] <= 7 && numbers[0] % 1 == 0:
				quests[(int)numbers[0] - 1]();
				return true;
			case "wait" when numbers.Length == 1 && numbers[0] >= 0:
				PlayerLoop.Run(numbers[0]);
				return true;
			// Enum.TryParse also accepts digits such as "7", which IsDefined then refuses.
			case "key" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode key) && Enum.IsDefined(key):
				PlayerLoop.Press(key);
				return true;
			case "player" when numbers.Length == 6 && !numbers.Any(float.IsNaN):
				Vector3 velocity = new Vector3(numbers[3], numbers[4], numbers[5]);
				player.position = new Vector3(numbers[0], numbers[1], numbers[2]);
				// The player faces along its velocity; a zero velocity gives the identity
				// rotation.
				player.rotation = Quaternion.LookRotation(velocity);
				game.player.GetComponent<Rigidbody>().velocity = velocity;
				return true;
			case "bomb" when words.Length == 1:
				UnityEngine.Object.Instantiate(Scene.waterBomb, player.position, Quaternion.identity);
				return true;
			case "show" when words.Length == 1:
				Show(game);
				return true;
		}
		return false;
	}

	static void Show(GameController game)
	{
		Text complete = game.uiGame.completeText;
		MissionLabels labels = game.GetComponent<MissionLabels>();
		GameObject[] shown = { labels.Ring_Label, labels.Landing_Label, labels.Fire_Label, labels.Truck_Label, game.gun, game.aim, game.shootButton, game.waterSlider, game.waterButton };
		Console.WriteLine("score " + game.uiGame.scoreText.text + (complete.gameObject.activeSelf ? "; " + complete.text : ""));
		Console.WriteLine("health " + game.player.GetComponent<PlayerScript>().health);
		Console.WriteLine("shown: " + string.Join(", ", shown.Where(o => o.activeSelf).Select(o => o.name)));
		foreach (GameObject made in PlayerLoop.Active().Where(o => o.name.EndsWith("(Clone)")))
		{
			Console.WriteLine($"  {made.name} {made.tag} {made.transform.position}");
		}
	}
}
