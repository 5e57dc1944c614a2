/*
 * For a set time, each physics step sets Y velocity so the body returns to the height it had when
 * the lock began; Release ends it early.
 */
using UnityEngine;

public class LockTorsoHeight : MonoBehaviour
{
	private Rigidbody _rigidbody;

	private float _lockTime;

	private float _height;

	private void Awake()
	{
		_rigidbody = GetComponent<Rigidbody>();
	}

	public void LockForTime(float time)
	{
		_lockTime = time;
		_height = _rigidbody.position.y;
	}

	public void LockForTime(AnimationMessageData data)
	{
		LockForTime(data.time);
	}

	public void Release()
	{
		_lockTime = 0f;
	}

	private void FixedUpdate()
	{
		if (_lockTime > 0f)
		{
			_lockTime -= Time.fixedDeltaTime;
			// Dividing the height error by the step length closes it in a single step.
			_rigidbody.velocity = _rigidbody.velocity.WithY((_height - _rigidbody.position.y) / Time.fixedDeltaTime);
		}
	}
}
