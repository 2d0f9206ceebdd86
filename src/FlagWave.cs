/*
 * Rocks the object about its local z axis: a sine running at 8 rad/s of unscaled time,
 * phase-shifted by startAngle, adds 0 to 2 degrees to the starting rotation.
 */
using UnityEngine;

public class FlagWave : MonoBehaviour 
{

	public int startAngle = 0;
	private Vector3 org = Vector3.zero;
	private float		start	= 0;	
	private float		ang		= 0;	

	// Use this for initialization
	void Start () 
	{ 
		org = transform.localRotation.eulerAngles;
		start = startAngle * Mathf.Deg2Rad;
	}

	void Update () 
	{
		ang += Time.unscaledDeltaTime * 8;
		
		transform.localRotation = Quaternion.Euler(org.x, org.y, org.z + Mathf.Sin(start + ang) * 1.0f + 1.0f);
	}
}
