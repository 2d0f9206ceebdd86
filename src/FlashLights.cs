/*
 * Flickers the object by jumping it to random points in the leftTop to bottomRight box around its
 * start, every 0.03 to 0.05 s of unscaled time.
 */
using UnityEngine;

public class FlashLights : MonoBehaviour
{
	private Vector3	startPosition;
	private float timer;

	public Vector3 leftTop;
	public Vector3 bottomRight;

	// Use this for initialization
	void Start ()
	{
		startPosition = transform.position;
	}
	
	// Update is called once per frame
	void Update ()
	{
		timer += Time.unscaledDeltaTime;

		if (timer < 2f / 40) return;
		timer = Random.value * 2 / 100;

		Vector3 offset = Vector3.Lerp(leftTop, bottomRight, Random.value);
		// x is drawn on its own, while y and z share one lerp along the box diagonal.
		transform.position = startPosition + new Vector3(Mathf.Lerp(leftTop.x, bottomRight.x, Random.value), offset.y, offset.z);
	}
}
