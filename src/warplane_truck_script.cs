using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class warplane_truck_script : MonoBehaviour {

	public float thrust;											//warplane movement params
	public int planeHP = 5;											//health params
	private Rigidbody rb;											
	private GameObject player;										//player params for target tracking
	private Quaternion neededRotation;	
	private Rigidbody playerRigidBody;
	public Animator myAnim;									
	private float angle2player;
	private float deviation;		
	private Vector3 heading;
	private Vector3 direction;
	private Vector3 upperPoint = new Vector3(1100f,1100f,855f); 	//point above the player's plane for attack
	private float altitudeForFight = 300f;							//set altitude above which the plane is prepared for the attack
																	//other factors affecting altitudeForFight are linked to the speed of the player
	public GameObject blast;
	public GameObject deadPlane;
	public List<GameObject> collection = new List<GameObject>();

	public float distanceTroushold = 5f;

	public class GameObjectComparer : IComparer<GameObject>
	{
		int IComparer<GameObject>.Compare(GameObject x, GameObject y)
		{
			return (x.name.CompareTo(y.name));
		}
	}


	private void Start ()
	{ 						
		rb = GetComponent<Rigidbody>();
		player = GameObject.Find("Example");
		playerRigidBody = player.GetComponent<Rigidbody>();
		upperPoint = player.transform.position + 500f * Vector3.up;
		StartCoroutine(RandomSpeed());
	}

	private void FixedUpdate ()
	{		
		// Velocity is replaced every step, so speed equals thrust regardless of forces from the
		// previous step.
		rb.velocity = transform.forward * thrust;	//agility is defined by thrust constant (forward movement)
		var playerAltitude = player.transform.position.y;
		// A speed of exactly 1 counts as stationary and keeps the threshold at 300; any faster
		// player lowers it to 150.
		if(playerRigidBody.velocity.magnitude <= 1f)
		{ 
			altitudeForFight = 300f;
		}
		if (playerRigidBody.velocity.magnitude > 1f)
		{ 
			altitudeForFight = 150f;
		}
		if (playerAltitude >= altitudeForFight)
		{
			neededRotation = Quaternion.LookRotation(player.transform.position - transform.position); //normal tracking of the player
		}
		
		if (playerAltitude < altitudeForFight)
		{ 
			// The aim point is refreshed every step so the climb follows the player, 500 units
			// above it.
			upperPoint = player.transform.position + 500f * Vector3.up;
			neededRotation = Quaternion.LookRotation(upperPoint - transform.position);					//movement up to the needed altitude above the player
		}

		//--------calculate the deviation parameter for animation
		heading = player.transform.position - transform.position;
		float distance = heading.magnitude;
		direction = heading / distance;
		angle2player = Vector3.Angle(direction, transform.forward);
		// Angle runs 0 to 180, so deviation runs -1 to 1; a target 90 degrees to the right gives
		// -1 * 90 / 180 = -0.5.
		deviation = AngleDir(transform.forward, heading, transform.up) * angle2player / 180;
		deviation = Mathf.Clamp(deviation, -0.9f, 0.9F); 												//clamp to avoid sharp animation						

		// Time.deltaTime is the fixed step here; at 0.02 s each step covers 0.3% of the remaining
		// angle.
		transform.rotation = Quaternion.Slerp(transform.rotation,neededRotation, Time.deltaTime * 0.15f); //rotation to the needed direction
		myAnim.SetFloat("Blend", deviation);															//assigning dev. param to the animator



		if (Input.GetKeyDown(KeyCode.F5))
		{
			takeDMG(100);
		}
	}

	private void OnCollisionEnter (Collision collision)
	{	
		// Any collision destroys the plane and spawns a replacement without adding score.
		Instantiate(blast, transform.position, transform.rotation);
		GameObject.Find("GameController").GetComponent<GameController>().SpawnAirplane1();
		Destroy(gameObject);
	}

	private int GetClosestObject(List<GameObject> listOfObject)
	{
		GameObject closestGameObject = null;
		int closestObjectNumber = 0;
		float distance = Mathf.Infinity;
		Vector3 position = transform.position;
		foreach (GameObject go in listOfObject)
		{
			float curDistance = Vector3.Distance(go.transform.position, position);
			if (curDistance < distance)
			{
				distance = curDistance;
				closestGameObject = go;
			}
		}
		// With an empty list nothing is found and IndexOf(null) gives -1; on ties the earlier
		// object wins.
		closestObjectNumber = listOfObject.IndexOf(closestGameObject);
		return closestObjectNumber;
	} // Computes the index of the object closest to this plane

	IEnumerator twist2target(GameObject nextTarget)
	{
		yield return new WaitForSeconds(0.3f);
	}

	public void takeDMG(int dmg)
	{
		planeHP = planeHP - dmg;
		if (planeHP <= 0)
		{
			Instantiate(blast, transform.position, transform.rotation);
			GameObject clone = Instantiate(deadPlane, transform.position, transform.rotation);
			GameObject go = GameObject.Find("Plane_Dev_v1");
			clone.transform.eulerAngles = go.transform.eulerAngles;
			// The wreck keeps this plane's velocity, but its rotation comes from Plane_Dev_v1, not
			// from this plane.
			clone.GetComponent<Rigidbody>().velocity = gameObject.GetComponent<Rigidbody>().velocity;
			GameObject.Find("GameController").GetComponent<GameController>().UpdateScore(1);
			Destroy(gameObject);
		}
	}


	private float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up) //sign of rotation in respect to target
	{
		Vector3 perp = Vector3.Cross(fwd, targetDir);
		float dir = Vector3.Dot(perp, up);

		if (dir > 0f)
		{
			return -1f;
		}
		else if (dir < 0f)
		{
			return 1f;
		}
		else
		{
			return 0f;
		}
	}

	IEnumerator RandomSpeed() //introducing randomness into aircraft speed
	{
		while(true)
		{
			yield return new WaitForSeconds(20);
			// Speed varies from 60 to 100; the inspector value holds for the first 20 seconds.
			thrust = 80f + Random.Range(-20f, 20f);
		}
	}

	
}
