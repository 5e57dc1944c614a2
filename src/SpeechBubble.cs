/*
 * Shows text in a bubble at a follow point for a time based on the text's length, then hides
 * itself, with the bubble's sides spread to the text width.
 */
using UnityEngine;
using TMPro;

public class SpeechBubble : MonoBehaviour
{
	[SerializeField] Transform followObject;
	TextMeshPro text;
	[SerializeField] private float time = 2f;
	[SerializeField] private Transform _leftBubbleSide;
	[SerializeField] private Transform _rightBubbleSide;
	bool _oneFrameLater;
	
	private void Awake()
	{
		text = GetComponentInChildren<TextMeshPro>();
		// The follow point becomes a sibling so it does not move with the bubble, and the bubble
		// starts hidden so Update runs only after Talk activates it.
		followObject.transform.parent = transform.parent;
		gameObject.SetActive(false);
	}
	
	// Start is called before the first frame update
	private void Start()
	{
		
	}
	
	public void Talk(string words)
	{
		text.text = words;
		// Display time grows with length: 20 characters give 3 s.
		time = 1f + 0.1f * words.Length;
		transform.position = followObject.transform.position;
		transform.rotation = Quaternion.identity;
		gameObject.SetActive(true);
		_oneFrameLater = true;
		
		// The sides are placed now from the current text bounds and placed again on the next
		// Update with a different offset.
		_leftBubbleSide.transform.localPosition = _leftBubbleSide.transform.localPosition.WithX( -0.01f - ((text.textBounds.size.x - 1f) / 2f));
		_rightBubbleSide.transform.localPosition = _rightBubbleSide.transform.localPosition.WithX( 0.01f + ((text.textBounds.size.x - 1f) / 2f));
	}
	
	private void Update()
	{
		
		time -= Time.deltaTime;
		// When time runs out the object deactivates, which also stops Update until the next Talk.
		if (time <= 0f) {
			gameObject.SetActive(false);
		}
		if (_oneFrameLater) {
			_oneFrameLater = false;
			
			
			Debug.Log(text.textBounds.size.x.ToString() + " text size ");
			_leftBubbleSide.transform.localPosition = _leftBubbleSide.transform.localPosition.WithX( -0.01f - ((text.textBounds.size.x - 0.9f) /1f));
			_rightBubbleSide.transform.localPosition = _rightBubbleSide.transform.localPosition.WithX( 0.01f + ((text.textBounds.size.x - 0.9f) /1f));
		}
	}
}
