/*
 * On trigger contact with a "Fire"-tagged object, the bomb hides itself, destroys that fire, adds
 * 3 points and has the game controller spawn a replacement.
 */
using UnityEngine;

public class waterbomb_script : MonoBehaviour {

	GameObject plane;
	GameController gameController;
	// Use this for initialization
	void Start () {
		plane = GameObject.Find("Example");
		// Cached once here, and OnTriggerEnter relies on it being set.
		gameController= GameObject.Find("GameController").GetComponent<GameController>();
		}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Fire") 
		{
			gameObject.SetActive(false);
			Destroy(other.gameObject);
			gameController.UpdateScore(3);
			gameController.SpawnNewFire();

		}
	}



}
