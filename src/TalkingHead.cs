/*
 * Animates a character's head while it talks: the plain sphere is hidden and two mouth halves open
 * and shut, facing the camera, until the talk time runs out. Talk(float) only starts the mouth,
 * while Talk(string) also shows the text in the SpeechBubble. Update drives the mouth and restores
 * the sphere when talking ends.
 */
using UnityEngine;

public class TalkingHead : MonoBehaviour
{
	[SerializeField] private SpeechBubble _bubble;
	[SerializeField] private float _mouthAnimateSpeed = 19f;
	[SerializeField] private MeshRenderer _sphereRenderer;
	[SerializeField] private Transform _topHalfPivot;
	[SerializeField] private GameObject _topHalfHolder;
	[SerializeField] private Transform _bottomHalfPivot;
	float _mouthCounter;
	float _talkTime;
	
	CharacterMovement _character;
	
	private void Start()
	{
		_sphereRenderer.enabled = true;
		_topHalfHolder.gameObject.SetActive(false);
		_bottomHalfPivot.gameObject.SetActive(false);
		_character = GetComponentInParent<CharacterMovement>();
	}
	
	public void Talk(float time)
	{
		_talkTime = time;
		_sphereRenderer.enabled = false;
		_topHalfHolder.gameObject.SetActive(true);
		_bottomHalfPivot.gameObject.SetActive(true);
		// Starting at 1.5π puts the sine at -1, so the mouth opens from closed.
		_mouthCounter = Mathf.PI * 1.5f;
	}
	
	public void Talk(string text)
	{
		_bubble.Talk(text);
		
		// Talk time is 0.5 s plus 0.045 s per character, so 20 characters talk for 1.4 s, shorter
		// than the bubble's 3 s.
		_talkTime = 0.5f + (0.045f * text.Length);
		_sphereRenderer.enabled = false;
		_topHalfHolder.gameObject.SetActive(true);
		_bottomHalfPivot.gameObject.SetActive(true);
		_mouthCounter = Mathf.PI * 1.5f;
	}
	
	private void Update()
	{
		// Tab makes every enemy-faction head speak a fixed line with 2 to 2.5 s of mouth movement.
		if (_character.Unit.Faction == FactionType.Enemy && Input.GetKeyDown(KeyCode.Tab)) {
			Talk(2f + (Random.value * 0.5f));
			_bubble.Talk("YOU'RE FIRED!");
		}
		if (_talkTime > 0f) {
			
			transform.LookAt(Camera.main.transform, Vector3.up);
			// Heads with a negative facing direction turn a further 180 degrees about their own up
			// axis.
			if (_character.FacingDirection < 0) {
				transform.Rotate(0f, 180f, 0f, Space.Self);
			}
			_talkTime -= Time.deltaTime;
			// talkAlpha stays 1 until the last 0.2 s, then closes the mouth in step with the
			// remaining time.
			float talkAlpha = Mathf.Clamp01(_talkTime * 5f);
			
			if (_talkTime < 0f) {
				_talkTime = 0f;
			}
			// The mouth's speed wobbles up to 33% around _mouthAnimateSpeed.
			_mouthCounter += _mouthAnimateSpeed * (1f + Mathf.Sin(Time.time * _mouthAnimateSpeed * 0.4f) * 0.33f) * Time.deltaTime;
			
			// The opening runs from 0 to 40 before fading; the top half turns by 0.66 of it and
			// the bottom by 0.33, in opposite directions.
			float mouthOpen = (1f + Mathf.Sin(_mouthCounter)) * 20f * talkAlpha;
			
			_topHalfPivot.transform.localEulerAngles = new Vector3(0f, _topHalfPivot.transform.localEulerAngles.y, -mouthOpen * 0.66f);
			_bottomHalfPivot.transform.localEulerAngles = new Vector3(0f, 0f, mouthOpen * 0.33f);
			_topHalfPivot.transform.localPosition = new Vector3(_topHalfPivot.transform.localPosition.x, mouthOpen * 0.0015f, 0f);
			
			// The integer part of the counter over 2π plus 0.2 changes once per mouth cycle, so
			// the top half mirrors its x position and y rotation on alternate cycles.
			if (Mathf.FloorToInt((_mouthCounter / (Mathf.PI * 2f)) + 0.2f) % 2 == 1) {
				_topHalfPivot.transform.localPosition = _topHalfPivot.transform.localPosition.WithX(Mathf.Abs(_topHalfPivot.transform.localPosition.x));
				_topHalfPivot.transform.localEulerAngles = _topHalfPivot.transform.localEulerAngles.WithY(0f);
			} else {
				_topHalfPivot.transform.localPosition = _topHalfPivot.transform.localPosition.WithX(-Mathf.Abs(_topHalfPivot.transform.localPosition.x));
				_topHalfPivot.transform.localEulerAngles = _topHalfPivot.transform.localEulerAngles.WithY(180f);
			}
			
			// _talkTime was clamped to 0 above, so this reset runs only in the frame where talking
			// ends.
			if (_talkTime <= 0f) {
				transform.localEulerAngles = Vector3.zero;
				_sphereRenderer.enabled = true;
				_topHalfHolder.gameObject.SetActive(false);
				_bottomHalfPivot.gameObject.SetActive(false);
			}
		}
	}
}
