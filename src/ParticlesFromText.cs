/*
 * Each frame sets the particle shape's x scale to the text's rendered width times _textScale, so
 * emission spans the text.
 */
using TMPro;
using UnityEngine;

public class ParticlesFromText : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI _text;

	[SerializeField]
	private float _textScale = 1f;

	private ParticleSystem _particles;

	void Start()
	{
		_particles = GetComponent<ParticleSystem>();
	}

	void Update()
	{
		var shape = _particles.shape;
		Vector3 shapeScale = shape.scale;
		shapeScale.x = _text.textBounds.size.x * _textScale;
		shape.scale = shapeScale;
	}
}
