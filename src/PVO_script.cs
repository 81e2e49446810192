/*
 * Drives a turret that aims at the object named "Example" and fires while that player is in range
 * and above it. FixedUpdate aims with random jitter and switches shooting and the tracer effect on
 * and off. StartShoot raycasts forward every 0.4 s and hands each hit point to ForShootingInvoke.
 * ForShootingInvoke leads the target, holds the aim through tracerIsDetermined for the shot's
 * flight time, and then damages the player if it is near the predicted point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PVO_script : MonoBehaviour
{
	public GameObject bullethit;
	public float playerDistanceThroushold;
	GameObject tracerGenerator;
	public float bulletSpeed;
	public float randomElement;

	GameObject player;

	bool isShooting;

	bool tracerIsDetermined;

	PlayerScript playerScript;

	// Start is called before the first frame update
	void Start()
	{
		player = GameObject.Find("Example");
		tracerGenerator = transform.Find("turret_2").
			Find("particles_shooting (1)").
			Find("shooting_tril_particles").gameObject;
		playerScript = player.GetComponent<PlayerScript>();
	}

	void FixedUpdate()
	{
		// Jitter on each axis is drawn from plus or minus randomElement, so aim is only exact when
		// randomElement is zero.
		Vector3 randVector = new Vector3(Random.Range(-randomElement, randomElement), Random.Range(-randomElement, randomElement), Random.Range(-randomElement, randomElement));
		
		if (!tracerIsDetermined)
		{
			transform.LookAt(player.transform.position + randVector);
		}
		
		float distance = Vector3.Distance(player.transform.position, transform.position);

		// The isShooting guard keeps a second StartShoot loop from starting while one is already
		// running.
		if (distance < playerDistanceThroushold && !isShooting)
		{
			if (player.transform.position.y > transform.position.y)
			{
				isShooting = true;
				StartCoroutine(StartShoot());

				tracerGenerator.SetActive(true);
			}
		}

		if (distance >= playerDistanceThroushold || player.transform.position.y < transform.position.y)
		{

			isShooting = false;

			tracerGenerator.SetActive(false);
		}
	}

	IEnumerator StartShoot()
	{
		while (isShooting)
		{
			yield return new WaitForSeconds(0.4f);
			Ray ray = new Ray(transform.position, transform.forward);
			RaycastHit hit;

			if (Physics.Raycast(ray, out hit))
			{
                if (hit.collider != null)
                {
					// Flight time is distance over bulletSpeed: a hit 200 units away at speed 400
					// takes 0.5 s.
					float timeBeforeHit = Vector3.Distance(transform.position, hit.point) / bulletSpeed;
					

					StartCoroutine(ForShootingInvoke(timeBeforeHit, hit.point, transform.rotation));
				}
				
			}
		}
	}

	IEnumerator ForShootingInvoke(float timeBeforeStart, Vector3 hitCoordinates, Quaternion hitRotation)
    {
		float playerSpeed = player.GetComponent<Rigidbody>().velocity.magnitude;
		// Leads the target along the player's forward direction: at speed 50 and 0.5 s, the point
		// moves 25 units ahead.
		hitCoordinates += player.transform.forward * playerSpeed * timeBeforeStart;
		tracerIsDetermined = true;
		transform.LookAt(hitCoordinates);
		yield return new WaitForSeconds(timeBeforeStart);
		tracerIsDetermined = false;
		// Damage of 0.1 is applied only if the player is within 25 units of the predicted point
		// when the shot arrives.
		if ((player != null) && (Vector3.Distance(hitCoordinates, player.transform.position) < 25))
		{
			Instantiate(bullethit, hitCoordinates, transform.rotation);
			playerScript.TakeDamage(0.1f);
		}
	}
}
