/*
 * Gives a clickable 3D mesh hover and click feedback from Unity mouse events. Hovering tints every
 * renderer in _buttonRenderers and sets the glyph amplitude to 0.05, and a press flashes
 * downColour for 0.1 seconds. Each handler stops all running coroutines before starting its own,
 * so only the latest event's routine runs. _isBeingClicked stops OnMouseOver from overwriting the
 * press flash until the flash ends or the pointer leaves.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Button3D : MonoBehaviour
{
	public Color downColour = Color.green;
	public Color enterColour = Color.grey;	
	public Color defaultColour = Color.white;	

	public MeshRenderer[] _buttonRenderers;
	public AnimGlyphs _animGlyphs;
	private Coroutine _onMouseEnterRoutine;
	private Coroutine _onMouseExitRoutine;
	private Coroutine _onMouseDownRoutine;

	private bool _isBeingClicked = false;
	private Coroutine _onMouseOverRoutine;

	void Awake()
	{
		// Glyphs stay still until the pointer enters.
		_animGlyphs.SetAmplitude(0);
	}

	void OnMouseEnter()
	{
		this.StopAllCoroutines();
		SetColour(downColour);
		_onMouseEnterRoutine = StartCoroutine(OnMouseEnterRoutine());
	}

	IEnumerator OnMouseEnterRoutine()
	{
		_animGlyphs.SetAmplitude(0.05f);
		yield return null;
		_onMouseEnterRoutine = null;
	}

	void OnMouseExit()
	{
		_animGlyphs.SetAmplitude(0f);
		this.StopAllCoroutines();
		_isBeingClicked = false;
		_onMouseExitRoutine = StartCoroutine(OnMouseExitRoutine());
		SetColour(defaultColour);
	}

	IEnumerator OnMouseExitRoutine()
	{
		yield return null;
		_onMouseExitRoutine = null;
	}

	void OnMouseDown()
	{
		this.StopAllCoroutines();
		_onMouseDownRoutine = StartCoroutine(OnMouseDownRoutine());
	}

	IEnumerator OnMouseDownRoutine()
	{
		_isBeingClicked = true;
		SetColour(downColour);
		yield return new WaitForSeconds(0.1f);
		SetColour(defaultColour);
		_isBeingClicked = false;
		
		_onMouseDownRoutine = null;
	}

	void OnMouseOver()
	{
		// Skip the hover tint during the 0.1s press flash so that downColour stays visible.
		if (_isBeingClicked)
		{
			return;
		}
		SetColour(enterColour);
		this.StopAllCoroutines();
		_onMouseOverRoutine = StartCoroutine(OnMouseOverRoutine());
	}

	IEnumerator OnMouseOverRoutine()
	{
		yield return null;
		_onMouseOverRoutine = null;
	}

	private void SetColour(Color colour)
	{
		foreach (var renderer in _buttonRenderers)
		{
			renderer.material.color = colour;
		}
	}
}
