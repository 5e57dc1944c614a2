/*
 * Spawns copies of _thing as children on a fixed timer and cycles them across _rows lanes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuTroopsSpawner : MonoBehaviour {

	[SerializeField]
	private float _spawnRate = 2;

	[SerializeField]
	private float _xDist = 2;

	[SerializeField]
	private int _rows = 5;
	private float _spawnCounter;

	[SerializeField]
	private GameObject _thing;

	private int _spawnCount;

	[SerializeField]
	private float _spawnOffset;

    // Use this for initialization
    void Start () {

        _spawnCounter = _spawnOffset;
    }
	
	// Update is called once per frame
	void Update () {
        // Capping each frame at 0.0334 seconds stops a long frame from firing a burst of spawns,
        // and subtracting the rate keeps the leftover time.
        _spawnCounter += Mathf.Clamp(Time.deltaTime, 0, 0.0334f);
        if (_spawnCounter > _spawnRate) {
            _spawnCounter = _spawnCounter - _spawnRate;

            // With 5 rows and spacing 2 this gives -5, -3, -1, 1, 3. These are negated below, so
            // the lanes run from +5 to -3.
            float posX = -_rows * _xDist / 2 + _spawnCount % _rows * _xDist;

            Instantiate(_thing, transform.position.PlusX(-posX), Quaternion.identity, transform);

            _spawnCount++;
        }
    }
}
