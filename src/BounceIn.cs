/*
 * Plays an entrance animation each time the object is enabled. Over _duration seconds the curve is
 * sampled from 0 to 1 and drives either uniform scale or the Y position (curve value times
 * _bounceOffset), with scale taking priority when both flags are set.
 */
using UnityEngine;

public class BounceIn : MonoBehaviour
{
	[SerializeField]
	private AnimationCurve _bounceCurve;

	[SerializeField]
	private bool _scale;

	[SerializeField]
	private float _bounceOffset = 800f;

	[SerializeField]
	private float _duration = 0.6f;

	[SerializeField]
	private bool _yMovement = true;

	private float counter = 0f;

	void OnEnable()
	{
		counter = 0;
		if (_scale)
		{
			transform.localScale = Vector3.one * _bounceCurve.Evaluate(0);
		}
		else if(_yMovement)
		{
			transform.position = transform.position.WithY(_bounceCurve.Evaluate(0) * _bounceOffset);
		}
	}

	// Update is called once per frame
	void Update()
	{
		counter += Time.deltaTime;
		// This is normalised time, held at 1 once _duration has passed; for example, 0.3s of a
		// 0.6s duration gives 0.5.
		float progress = Mathf.Clamp01(counter / _duration);
		if (_scale)
		{
			transform.localScale = Vector3.one * _bounceCurve.Evaluate(progress);
		}
		else if (_yMovement)
		{
			transform.position = transform.position.WithY(_bounceCurve.Evaluate(counter / _duration) * _bounceOffset);
		}
	}
}
