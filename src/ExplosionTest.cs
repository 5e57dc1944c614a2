using UnityEngine;

public class ExplosionTest : MonoBehaviour {

    public GameObject explosionPrefab;

	// Use this for initialization
	void Start ()
    {        
	}

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            Destroy(Instantiate(explosionPrefab, new Vector3(0, -18.5f, 0), transform.rotation), 4);
        }
    }
}
