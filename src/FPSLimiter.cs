/*
 * Debug-only component that removes itself on Start outside debug builds.
 */
using UnityEngine;

public class FPSLimiter : MonoBehaviour
{
	public	string machineName;
	public	int desiredFPS;
	public  bool physicsAutoSimOff = false;

	void Start()
	{
		if (!GameEngineSingleton<GameProfile>.Instance.isDebugBuild)
		{
			Destroy(this);
			return;
		}
	}

	void Update()
	{
	}
}
