/*
 * Sets the nightmare preference flag after six seconds of smoothed frame time, or earlier if this
 * object is destroyed.
 */
using UnityEngine;

public class NightmareLevel : MonoBehaviour
{
	private float _afterTime = 6;

	private void Update()
	{
		if (_afterTime > 0)
		{
			_afterTime -= Time.smoothDeltaTime;
			if (_afterTime <= 0)
			{
				PlayerPrefs.SetInt("Has_Been_Through_Nightmare", 1);
			}
		}
	}

	private void OnDestroy()
	{
		PlayerPrefs.SetInt("Has_Been_Through_Nightmare", 1);
	}
}
