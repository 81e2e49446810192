/*
 * Shows the one mission label chosen from MApplication.CurrentLevel.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionLabels : MonoBehaviour
{
	GameObject gameController;
	int currentLevel;

	public GameObject Ring_Label;
	public GameObject Landing_Label;
	public GameObject Fire_Label;
	public GameObject Truck_Label;

	// Start is called before the first frame update
	void Start()
	{
		// Counts down from 4 and keeps the first divisor of CurrentLevel, so the largest of 4 to 1
		// that divides it wins: level 6 gives 3, level 8 gives 4 and level 5 gives 1.
		int num = 4;
		bool foundAnswer = false;
		while (num >= 1)
		{
			if ((MApplication.CurrentLevel % num == 0) && (!foundAnswer))
			{
				currentLevel = num;
				foundAnswer = true;
			}
			num--;
		}
		Debug.Log(currentLevel);
		if (currentLevel == 1)
		{
			Ring_Label.SetActive(true);
		}
		if (currentLevel == 2)
		{
			Landing_Label.SetActive(true);
		}
		if (currentLevel == 3)
		{
			Fire_Label.SetActive(true);
		}
		if (currentLevel == 4)
		{
			Truck_Label.SetActive(true);
		}
	}
}
