/*
 * Kills a character that has fallen well below the camera, checking about every 0.15 seconds from
 * a random offset and stopping once the character is dead.
 */
using UnityEngine;

public class KillOutOfScreen : MonoBehaviour
{
    private float _checkCounter;
    private CharacterMovement _character;
    private Health _health;

    void Start()
    {
        _checkCounter = Random.value * 0.15f;
        _character = GetComponent<CharacterMovement>();
        _health = GetComponent<Health>();
    }

    void Update()
    {
        _checkCounter += Time.deltaTime;
        if (_checkCounter >= 0.1f)
        {
            _checkCounter -= 0.15f;
            if (!_health.IsAlive)
            {
                this.enabled = false;
                return;
            }
            if (_character.Position.y < SingletonBehaviour<CameraManager>.Instance.MinY - 6f)
            {
                // Below MinY minus 6 it dies if off screen by IsOnScreen's test or falling faster
                // than 12 units per second; the damage equals current health.
                if(!SingletonBehaviour<CameraManager>.Instance.IsOnScreen(_character.Position, -3f,100f) || _character.Torso.velocity.y < -12f) 
                { 
                    _health.TakeDamage(new Damage(null, _health.CurrentHealth, DamageType.OutOfBounds));
                }
            }
        }
    }
}
