/*
 * Draws a faction-coloured marker with two trails that follows the CollisionDamager of a unit.
 * Setup must run first: it caches the child renderers and tints the sprite and both trails by the
 * unit's faction. Appear activates the object and starts the smooth trail, and LateUpdate then
 * pins it each frame to a point offset from the damager. Update narrows the trail as the life
 * counts down, hides the object when the life runs out, and stops both trails once the damager is
 * disabled.
 */
using UnityEngine;
using ReachableGames.SmoothTrails;

public class AttackIndicator : MonoBehaviour
{
	FactionType _faction;
	Unit _unit;
	SpriteRenderer _spriteRenderer;
	TrailRenderer _trailRenderer;
	[ColorUsage(false, true), SerializeField] private Color _heroColor;
	[ColorUsage(false, true), SerializeField] private Color _enemyColor;
	CollisionDamager _damager;
	SmoothTrails _smoothTrail;
	
	float _life = 1f;
	float _startLife = 1f;
	
	public void Setup(CollisionDamager damager, Unit unit, float life)
	{
		_startLife = _life = life;
		_damager = damager;
		_faction = unit.Faction;
		_unit = unit;
		
		_spriteRenderer = GetComponentInChildren<SpriteRenderer>();
		_trailRenderer = GetComponentInChildren<TrailRenderer>();
		_smoothTrail = GetComponentInChildren<SmoothTrails>();
		
		if (_faction == FactionType.Hero) {
			_spriteRenderer.color = _heroColor;
			_trailRenderer.startColor = _heroColor;
			
			var grad = _smoothTrail.GetComponent<LineRenderer>().colorGradient;
			// The gradient runs from the full colour at its start to the same colour with zero
			// alpha at its end.
			grad.colorKeys = new GradientColorKey[]{new GradientColorKey(_heroColor, 0f), new GradientColorKey(_heroColor.WithAlpha(0f), 1f)};
			_smoothTrail.GetComponent<LineRenderer>().colorGradient = grad;
		} else {
			_spriteRenderer.color = _enemyColor;
			_trailRenderer.startColor = _enemyColor;
			_trailRenderer.endColor = _enemyColor.WithAlpha(0f);
			
			var grad = _smoothTrail.GetComponent<LineRenderer>().colorGradient;
			grad.colorKeys = new GradientColorKey[]{new GradientColorKey(_enemyColor, 0f), new GradientColorKey(_enemyColor.WithAlpha(0f), 1f)};
			_smoothTrail.GetComponent<LineRenderer>().colorGradient = grad;
		}
	}
	
	public void Appear()
	{
		gameObject.SetActive(true);
		_life = 0f;
		
		_smoothTrail.emitting = true;
		
		CalculatePosition();
	}
	
	private void Update()
	{
		if (_life > 0f) {
			_life -= Time.deltaTime;
			// lifeAlpha falls from 1 toward 0: with a start life of 2 and 0.5 left, the width is
			// 0.2 * 0.25 = 0.05.
			var lifeAlpha = _life / _startLife;
			_trailRenderer.startWidth = 0.2f * lifeAlpha;
			if (_life <= 0f) {
				gameObject.SetActive(false);
			}
		}
		
		if (_damager != null && _damager.enabled == false) {
			_trailRenderer.emitting = false;
			_smoothTrail.emitting = false;
		}
	}
	
	private void LateUpdate()
	{
		CalculatePosition();
	}
	
	private void CalculatePosition()
	{
		Vector3 offset = Vector3.up * 0.666f;
		if (_unit.Movement.CurrentMovementState != null) {
			offset += _unit.Movement.CurrentMovementState.attackIndicatorOffset;
		}
		// The offset is in the damager's local space, and z is flattened to 0.
		transform.position = _damager.transform.TransformPoint(offset).WithZ(0f);
	}
}
