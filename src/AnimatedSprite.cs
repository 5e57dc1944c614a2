/*
 * Plays the serialized sprites once as a flipbook on the SpriteRenderer and destroys the
 * GameObject after the last frame.
 */
using UnityEngine;

public class AnimatedSprite : MonoBehaviour
{
	[SerializeField] private Sprite[] _sprites;
	[SerializeField] private float _frameRate = 0.016667f;
	SpriteRenderer _spriteRenderer;
	
	int _frame;
	float _counter;
	
	private void Awake()
	{
		_spriteRenderer = GetComponent<SpriteRenderer>();
		
		// When deltaTime is at least half the frame interval, the animation starts at frame 0, 1
		// or 2, because the int upper bound is exclusive.
		if (Time.deltaTime >= _frameRate / 2f) {
			_frame = Random.Range(0,3);
			_spriteRenderer.sprite = _sprites[_frame];
		} else {
			_spriteRenderer.sprite = _sprites[0];
		}
	}
	
	private void Update()
	{
		_counter += Time.deltaTime;
		// One Update can step several frames: deltaTime 0.04 at 0.016667 advances two frames.
		while (_counter > _frameRate) {
			_counter -= _frameRate;
			_frame++;
			if (_frame < _sprites.Length) {
				_spriteRenderer.sprite = _sprites[_frame];
			} else {
				Destroy(gameObject);
				break;
			}
		}
	}
}
