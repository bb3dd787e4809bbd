/*
 * Spins its object by -2 degrees around Z each frame, so the speed follows the frame rate.
 */
using UnityEngine;

public class Star : MonoBehaviour
{
	static readonly Vector3 rotation = new Vector3(0, 0, -2);

	void Update()
	{
		transform.Rotate(rotation);
	}
}
