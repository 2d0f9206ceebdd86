/*
 * Spins this object around the world up axis every frame, scaled by speed.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RotateOverTime : MonoBehaviour
{
	private Transform trans;

	public float speed = 1;

	private void Start()
	{
		trans = transform;
	}

	private void Update()
	{
		// Multiplying by deltaTime keeps the spin rate independent of frame rate.
		trans.RotateAround(Vector3.up, 360 * Time.deltaTime * speed);
	}
}
