using UnityEngine;

public class FireScript : MonoBehaviour
{
	private GameObject gameController;
	// Start is called before the first frame update
	void Start()
    {
		// Only stores the lookup result, so a missing object leaves the field null and nothing
		// fails here.
		gameController = GameObject.Find("GameController");
    }

	// Update is called once per frame
	void Update()
    {
        
    }
}
