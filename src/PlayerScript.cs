using UnityEngine;

public class PlayerScript : MonoBehaviour
{
	public float health = 1f;

	public void TakeDamage(float damage)
	{
		health -= damage;
		// With no health left the mission is failed.
		if (health <= 0)
		{
			GameObject.Find("GameController").GetComponent<GameController>().uiGame.Complete(false, 0);
		}
	}
}
