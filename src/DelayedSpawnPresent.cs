/*
 * Counts down a delay only while the hero is alive on this object's floor. It then asks the
 * present spawner for one present on this floor, with health optionally forced.
 */
using UnityEngine;

public class DelayedSpawnPresent : MonoBehaviour
{
	[SerializeField]
	private float _delay = 14.0f;

	private bool _spawnedPresent;
	
	[SerializeField]
	private bool _forceSpawnHealth;
	[SerializeField]
	private bool _onlySpawnIfSeriouslyHurt;

	private int _floor;

	private void Start()
	{
		_floor = Mathf.FloorToInt(transform.position.y / 4.0f);
	}

	private void Update()
	{
		if (!_spawnedPresent)
		{
			Unit hero = SingletonBehaviour<UnitManager>.Instance.GetHero();
			if (hero != null)
			{
				if (hero.Floor == _floor && hero.Health.IsAlive)
				{
					// A hero who is not seriously hurt disables the component, but this frame's
					// countdown still runs.
					if (_onlySpawnIfSeriouslyHurt && hero.Health.IsSeriouslyHurt == false)
					{
						enabled = false;
					}

					_delay -= Time.deltaTime;
					if (_delay <= 0)
					{
						_spawnedPresent = true;
						SingletonBehaviour<PresentSpawner>.Instance.SpawnPresent(GetComponent<FloorHolder>(), _forceSpawnHealth);
					}
				}
			}
		}
	}
}
