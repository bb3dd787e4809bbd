using UnityEngine;

public class BackgroundTracer : MonoBehaviour
{
	[SerializeField] private Player player = default;

	private Vector3 pos;
	private Vector3 newPos;
	private bool isGameOvered;

	private void Awake()
	{
		pos = transform.position;
	}

	internal void AdjustPosition()
	{
		newPos = pos;
		// The x offset from the start position is scaled by 0.8. For example, with a start x of 2
		// and the camera at 12, x = 10.
		newPos.x += (Camera.main.transform.position.x - pos.x)
		* 0.8f;
		transform.position = newPos;
	}
}
