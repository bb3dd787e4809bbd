/*
 * Bar that starts white and turns yellow when Catch is called, exposing CatchPoint as a
 * Rigidbody2D for other code.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
	public void Catch()
	{
		sprite.color = Color.yellow;
	}

	private void Awake()
	{
		sprite.color = Color.white;
	}

	public Rigidbody2D CatchPoint;

	[SerializeField]
	private SpriteRenderer sprite;
}
