/*
 * Shows a damage value as floating text that rises 0.4 units per second and destroys itself after
 * about one second.
 */
using TMPro;
using UnityEngine;

public class DamageNumber : MonoBehaviour
{
	[SerializeField]
	private TextMeshPro text;

	float _life = 1;

	void Start()
    {
        
    }

	public void Setup(int number) {
		text.text = number.ToString();
	}

    // Update is called once per frame
    void Update()
    {
		_life -= Time.deltaTime;

		if (_life <= 0) {
			Destroy(gameObject);
		}
		transform.position += Vector3.up * 0.4f * Time.deltaTime;
    }
}
