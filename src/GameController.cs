/*
 * Runs one mission at a time. Start gathers the tagged spawn points, sets the score target from
 * MApplication.CurrentLevel and calls one quest method. Each quest method clears the scene with
 * CleanLevel, sets chosenLevel, shows its controls and spawns its first objects. chosenLevel is
 * the shared state that every spawner and coroutine checks, so spawning stops once CleanLevel or
 * another quest changes it. UpdateScore raises the score, and FixedUpdate watches it to start the
 * win sequence and respawns the enemy plane when no object tagged "Track" remains.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameController : MonoBehaviour
{

	public GameObject player;
	public GameObject ring;
	public UIGame uiGame;

	public int score;
	/// <summary>
	/// Bounds of the box that ring and airplane spawn positions are drawn from; MinZ is the lower z
	/// bound.
	/// </summary>
	public float maxX, minX, maxY, minY, maxZ, MinZ;

	public float startWait = 1f;
	public float spawnWait = 5f;

	public bool isWin;

	/// <summary>
	/// Mission target of 1 + 3 × MApplication.CurrentLevel, so level 2 needs 7 points.
	/// </summary>
	private int scoreThreshold;
	private string thresholdString;

	private GameObject[] fireSpots;
	private GameObject[] targetList;

	private int hazardCount = 10;
	public GameObject truck;

	public GameObject gun;

	public int chosenLevel;

	public GameObject Pointer2Departure;
	public GameObject Fire;
	private GameObject[] departurePoints;

	/// <summary>
	/// Name of the last point SpawnFindDist used, shared by the cargo and fire spawns; its start
	/// value makes the first spawn avoid a point with that name when another point exists.
	/// </summary>
	private string currentPoint = "FireSpawnSpot_1";

	public GameObject chooseLevel;
	public GameObject waterSlider;
	public GameObject waterButton;
	public GameObject shootButton;

	public GameObject aim;

	public GameObject airplane;

	public GameObject pvo;
	private GameObject[] pvoPoints;

	/// <summary>
	/// PVO points in name order; both truck and PVO spawns pick from this list.
	/// </summary>
	List<GameObject> sortedPvoPoints = new List<GameObject>();

	public GameObject enemyPlane;
	GameObject currentEnemy;


	/// <summary>
	/// Orders objects by name with string.CompareTo, which gives a fixed order that the array from
	/// FindGameObjectsWithTag does not.
	/// </summary>
	public class GameObjectComparer : IComparer<GameObject>
	{
		public int Compare(GameObject x, GameObject y)
		{
			return x.name.CompareTo(y.name);
		}
	}
	// Start is called before the first frame update
	void Start()
	{
        score = 0;
        scoreThreshold = 1 + 3 * MApplication.CurrentLevel;
        // chosenLevel is set to 7 here, so the dispatch below starts the plane-versus-plane quest.
        chosenLevel = 7;

        // Shows the score as "score/target", for example "0/7".
        uiGame.SetScore(score.ToString() + "/" + scoreThreshold.ToString());

		fireSpots = GameObject.FindGameObjectsWithTag("FireSpawnSpot");
		targetList = GameObject.FindGameObjectsWithTag("Destination");

		pvoPoints = GameObject.FindGameObjectsWithTag("PVO_point");
		sortedPvoPoints = pvoPoints.ToList();
		sortedPvoPoints.Sort(new GameObjectComparer());
		departurePoints = GameObject.FindGameObjectsWithTag("StartPoint");

		if (chosenLevel == 1)
		{
			Quet1_Rings();
		}
		if (chosenLevel == 2)
		{
			Quet2_CargoDelivery();
		}
		if (chosenLevel == 3)
		{
			Quet3_Fires();
		}
		if (chosenLevel == 4)
		{
			Quet4_Trucks();
		}
		if (chosenLevel == 5)
		{
			Quest5_Destroy_planes();
		}
		if (chosenLevel == 6) 
		{ 
			Quest6_Destroy_PVO(); }
		if (chosenLevel == 7) 
		{ 
			Quest7_Plane_vsPlane(); 
		}
	}

	private void FixedUpdate()
	{
		// Starts the Win coroutine once, on the first physics step at the target.
		if (score >= scoreThreshold && !isWin)
		{
			isWin = true;
			StartCoroutine(Win());
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}

		// Searches by tag on every physics step; when no "Track"-tagged object exists, an enemy
		// plane is requested, and SpawnEnemyPlane only spawns one in quest 7.
		currentEnemy = GameObject.FindWithTag("Track");
		if (currentEnemy == null)
		{
			SpawnEnemyPlane();
		}
	}

	public void UpdateScore(int addScore)
	{
		score += addScore;
        // Clamps the score so it never shows above the target: 6 + 3 with a target of 7 shows
        // "7/7".
        if (score > scoreThreshold)
        {
			score = scoreThreshold;
        }
		uiGame.SetScore(score.ToString() + "/" + scoreThreshold.ToString());
	}

	void SpawnFindDist(string lastDist, GameObject[] distPoints, GameObject spawnObject)
	{
		// Picks a random point and retries until its name differs from lastDist, while another
		// point has a different name; with no points nothing is spawned.
		if (distPoints.Length == 0)
		{
			return;
		}
		// The int overload of Random.Range excludes its upper bound, so the index stays inside the
		// array.
		GameObject currentDist = distPoints[Random.Range(0, distPoints.Length)];

		if (currentDist.name == lastDist && distPoints.Any(point => point.name != lastDist))
		{
			SpawnFindDist(lastDist, distPoints, spawnObject);
		}

		else
		{
			// Records the point used, so that the next spawn goes to another one.
			currentPoint = currentDist.name;
			Instantiate(spawnObject, currentDist.transform.position, currentDist.transform.rotation);
		}
	}

	public void SpawnNewDist()
	{
		if (chosenLevel == 2)
		{
			SpawnFindDist(currentPoint, departurePoints, Pointer2Departure);
		}
	}

	public void SpawnNewFire()
	{
		if (chosenLevel == 3)
		{
			SpawnFindDist(currentPoint, fireSpots, Fire);
		}
	}

	public void SpawnTruck()
	{
		if (chosenLevel == 4)
		{
			// One random index supplies both the position and the rotation of the chosen sorted
			// point.
			int randomPoint = Random.Range(0, sortedPvoPoints.Count);
			Instantiate(truck, sortedPvoPoints[randomPoint].transform.position, sortedPvoPoints[randomPoint].transform.rotation);
		}
	}

	IEnumerator SpawnWaves()
	{
		yield return new WaitForSeconds(startWait);
		// The level is checked only between passes; each pass spawns hazardCount (10) rings
		// spawnWait (5 s) apart, about 50 s, so a pass already under way finishes after the level
		// changes.
		while (chosenLevel == 1)
		{
			for (int i = 0; i < hazardCount; i++)
			{
				Vector3 spawnPosition = new Vector3(Random.Range(minX, maxX), Random.Range(minY, maxY), Random.Range(MinZ, maxZ));
				Quaternion spawnRotation = Quaternion.identity;
				Instantiate(ring, spawnPosition, spawnRotation);

				yield return new WaitForSeconds(spawnWait);
			}
		}
	}

	IEnumerator Win()
	{
		// Waits four seconds before hiding the gun and reporting completion to uiGame.
		yield return new WaitForSeconds(4f);
		gun.SetActive(false);
		uiGame.Complete(true, 3);
	}

	IEnumerator SpawnAirplanes()
	{
		yield return new WaitForSeconds(4f);

		while (chosenLevel == 5)
		{
			for (int i = 0; i < 4; i++)
			{
				Vector3 spawnPosition = new Vector3(Random.Range(minX, maxX), Random.Range(minY, maxY), Random.Range(MinZ, maxZ));
				Quaternion spawnRotation = Quaternion.Euler(0, Random.Range(0f, 360f), 0f);
				Instantiate(airplane, spawnPosition, spawnRotation);

				// 6 * 60 gives 360 s between airplanes, four per pass, with the level checked
				// after each pass.
				yield return new WaitForSeconds(6 * 60);
			}
		}
	}

	public void SpawnAirplane1()
	{
        if (chosenLevel == 5)
        {
			Vector3 spawnPosition = new Vector3(Random.Range(minX, maxX), Random.Range(minY, maxY), Random.Range(MinZ, maxZ));
			Quaternion spawnRotation = Quaternion.Euler(0, Random.Range(0f, 360f), 0f);
			Instantiate(airplane, spawnPosition, spawnRotation);
		}
    }
    
    public void SpawnEnemyPlane()
    {
        if(chosenLevel == 7)
        {
			// The enemy plane appears at this controller's own position and rotation.
			Instantiate(enemyPlane, transform.position, transform.rotation);
		}
    }

	public void CleanLevel()
	{
		// Zeroing chosenLevel first makes every spawner guard fail and ends the coroutine loops;
		// each quest must set its own level after this call and before spawning.
		chosenLevel = 0;

		string[] tags = {"Fire", "Baloon", "Track", "Pointer" };

		foreach (string tag in tags)
		{
			GameObject[] points = GameObject.FindGameObjectsWithTag(tag);
			foreach (GameObject point in points)
			{
				Destroy(point);
			}
		}

		gun.SetActive(false);
		waterSlider.SetActive(false);
		waterButton.SetActive(false);
		shootButton.SetActive(false);
		aim.SetActive(false);
	}

	public void spawnPVO()
	{
        if (chosenLevel == 6)
        {
			int randomPoint = Random.Range(0, sortedPvoPoints.Count);
			Instantiate(pvo, sortedPvoPoints[randomPoint].transform.position, sortedPvoPoints[randomPoint].transform.rotation);
		}
    }

	public void Quest7_Plane_vsPlane()
	{
		// This quest spawns nothing itself; FixedUpdate supplies an enemy plane whenever no
		// "Track"-tagged object is present.
		CleanLevel();
		chosenLevel = 7;
		gun.SetActive(true);
		aim.SetActive(true);
		shootButton.SetActive(true);

		
	}

	public void Quest6_Destroy_PVO()
	{
		CleanLevel();
		chosenLevel = 6;
		gun.SetActive(true);
		aim.SetActive(true);
		shootButton.SetActive(true);

		spawnPVO();
	}

	public void Quest5_Destroy_planes()
	{
		CleanLevel();
		chosenLevel = 5;
		gun.SetActive(true);
		aim.SetActive(true);
		shootButton.SetActive(true);

		// One airplane appears at once, and the coroutine adds more after its four-second start
		// delay.
		SpawnAirplane1();
		StartCoroutine(SpawnAirplanes());
	}

	public void Quet4_Trucks()
	{
		CleanLevel();
		chosenLevel = 4;
		gun.SetActive(true);
		aim.SetActive(true);
		shootButton.SetActive(true);

		SpawnTruck();

	}

	public void Quet3_Fires()
	{
		CleanLevel();
		chosenLevel = 3;
		waterSlider.SetActive(true);
		waterButton.SetActive(true);

		SpawnNewFire();
	}

	public void Quet2_CargoDelivery()
	{
		CleanLevel();
		chosenLevel = 2;

		SpawnNewDist();
	}

	public void Quet1_Rings()
	{
		CleanLevel();
		chosenLevel = 1;

		StartCoroutine(SpawnWaves());
	}
}
