/*
 * Destroys its object once the character's x or z position drops below configured edges, checked
 * on a staggered timer rather than every frame.
 */
using UnityEngine;

public class DestroyAtEdgeOfScreen : MonoBehaviour
{
    [SerializeField]
    private float _xEdge = -6f;
    [SerializeField]
    private float _zEdge = -6f;
    private float _checkCounter;
    private CharacterMovement _character;

    void Start()
    {
        _checkCounter = Random.value * 0.15f;
        _character = GetComponent<CharacterMovement>();
    }

    void Update()
    {
        _checkCounter += Time.deltaTime;
        if(_checkCounter >= 0.1f)
        {
            // Subtracting 0.15 after passing 0.1 restarts near -0.05, so checks run about every
            // 0.15 seconds; the random start offsets objects from each other.
            _checkCounter -= 0.15f;
            if(_character.Position.x < _xEdge)
            {
                Destroy(gameObject);
            }

            if (_character.Position.z < _zEdge)
            {
                Destroy(gameObject);
            }
        }
    }
}
