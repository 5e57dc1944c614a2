/*
 * Fades text in over _duration seconds. Brightness rises from 30% with the square of progress,
 * e.g. 47.5% at halfway, while outline softness drops from 0.45 to 0.
 */
using TMPro;
using UnityEngine;

public class BlurInText : MonoBehaviour
{
	[SerializeField]
	private float _duration = 0.8f;

	private TextMeshProUGUI _text;
	private Color _textColor;
	private float _counter;

	private Material _textMaterial;

	void Awake()
	{
		_text = GetComponentInChildren<TextMeshProUGUI>();
		_textColor = _text.color;

		_textMaterial = _text.materialForRendering;
		_textMaterial.SetFloat("_OutlineSoftness", 0.45f);
		_text.color = (_textColor * 0.3f).WithAlpha(1f);
	}

	void Update()
	{
		_counter += Time.deltaTime;

		float progress = Mathf.Clamp01(_counter / _duration);

		_text.color = (_textColor * (0.3f + 0.7f * (progress * progress))).WithAlpha(1f);
		_textMaterial.SetFloat("_OutlineSoftness", (1f - progress) * 0.45f);
	}
}
