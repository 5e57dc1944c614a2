/*
 * Spawns test effects at the mouse cursor. A left click places an explosion, hands it the assigned
 * character, shakes the camera if enabled and removes the explosion after four seconds. A right
 * click places a paper object that is removed after ten seconds.
 */
using UnityEngine;

public class EffectsTest : MonoBehaviour
{
    private Rigidbody _rb;
    public GameObject explosionPrefab;
    public GameObject paperPrefab;
    [SerializeField] DamageData _damage;
    FactionType _faction;
    Unit _unit;

    [SerializeField] CharacterMovement character;

    [SerializeField] float _screenshake = .7f;

    [SerializeField] EffectSoundBank _bodyImpactSound;
    void Start()
    {
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Using the negated camera z as the depth puts the point on the world plane z = 0 for
            // a camera looking along +z; for example, a camera at z = -10 gives depth 10 and so
            // world z 0.
            var spawnPos = Camera.main.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z));
            var go = Instantiate(explosionPrefab, spawnPos, transform.rotation);
            go.GetComponent<Explosion>().Setup(character);

            // Setting _screenshake to zero or below turns the camera shake off.
            if (_screenshake > 0)
                SingletonBehaviour<CameraShake>.Instance.ShakeRumble(.4f, _screenshake, 1f);
            Destroy(go, 4f);
        }
        
        if (Input.GetMouseButtonDown(1))
        {
            var spawnPos = Camera.main.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z));
            var paper = Instantiate(paperPrefab, spawnPos, transform.rotation);
            Destroy(paper, 10f);
        }
    }

    /// <summary>
    /// Builds a Damage from _damage, with a force of forward times 10 times velocitySpeedM plus an
    /// extra force picked by the sign of the rigidbody's x velocity. It then disables this
    /// component and plays the impact sound.
    /// </summary>
    void TryDealDamage(Collider c, Health h, Collision collision)
    {
        h.TakeDamage(new Damage(_unit, _damage.GetDamage(), _damage.damageType, collision?.rigidbody, transform.position, (transform.forward * 10f * _damage.velocitySpeedM) + _damage.GetExtraForce((int)Mathf.Sign(_rb.velocity.x), (int)Mathf.Sign(_rb.velocity.x)), _rb, _damage.explosionForce));
        _unit.Movement.HasDealtDamageTo(h);
        enabled = false;
        _bodyImpactSound.Play(transform.position);
    }
}
