/*
 * Roughly every 0.15 seconds, this checks whether a living character has dropped more than 3 units
 * below the camera's lower bound. If it has, objects embedded in its health are removed and the
 * boss helicopter teleports it aboard.
 */
using UnityEngine;

public class TeleportBossToHelicopter : MonoBehaviour
{
    float _checkCounter;

    CharacterMovement _character;
    Health _health;

    private void Start()
    {
        // A random starting phase staggers the checks across instances.
        _checkCounter = Random.value * 0.15f;
        _character = GetComponent<CharacterMovement>();
        _health = GetComponent<Health>();
    }

    private void Update()
    {
        _checkCounter += Time.deltaTime;
        if (_checkCounter >= 0.1f)
        {
            _checkCounter -= 0.15f;
            if (!_health.IsAlive)
            {
                enabled = false;
                return;
            }

            if (_character.Position.y < SingletonBehaviour<CameraManager>.Instance.MinY - 3f)
            {
                Debug.Log("Teleport to helicopter " + name);
                _health.RemoveEmbeddedObjects();
                SingletonBehaviour<BossHelicopter>.Instance.TeleportToHelicopter(_character);
                _checkCounter -= 2f;
            }
        }
    }
}
