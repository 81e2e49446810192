/*
 * Shows the mission's score and, once the mission ends, turns on a line saying won or failed, with
 * the star count.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGame : MonoBehaviour
{
	public Text scoreText;
	// Inactive until the mission ends.
	public Text completeText;

	public void SetScore(string score)
	{
		scoreText.text = score;
	}

	public void Complete(bool isWin, int stars)
	{
		completeText.gameObject.SetActive(true);
		completeText.text = (isWin ? "Mission complete" : "Mission failed") + ", stars: " + stars;
	}
}
