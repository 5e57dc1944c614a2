/*
 * Moves the ConfigurableJoint's connected anchor between its starting value and
 * _targetConnectedAnchor. The two Shift methods only set the direction, and Update eases the
 * anchor there over frames.
 */
using UnityEngine;

public class ShiftJointPivot : MonoBehaviour
{
	[SerializeField] private Vector3 _targetConnectedAnchor = Vector3.zero;
	[SerializeField] private float _shiftSpeed = 1f;
	
	Vector3 _startingConnectedAnchor;
	ConfigurableJoint _joint;
	float _shiftCounter;
	bool _shifted;
	
	private void Start()
	{
		_joint = GetComponent<ConfigurableJoint>();
		_startingConnectedAnchor = _joint.connectedAnchor;
	}
	
	private void Update()
	{
		if (_shifted && _shiftCounter < 1f) {
			// The counter is the lerp fraction from 0 to 1, so at _shiftSpeed 1 a full move takes
			// one second; reversing partway continues from the current fraction.
			_shiftCounter = Mathf.Clamp01(_shiftCounter + _shiftSpeed * Time.deltaTime);
			_joint.connectedAnchor = Vector3.Lerp(_startingConnectedAnchor, _targetConnectedAnchor, _shiftCounter);
		} else if (!_shifted && _shiftCounter > 0f) {
			_shiftCounter = Mathf.Clamp01(_shiftCounter - _shiftSpeed * Time.deltaTime);
			_joint.connectedAnchor = Vector3.Lerp(_startingConnectedAnchor, _targetConnectedAnchor, _shiftCounter);
		}
	}
	
	public void ShiftToAlternatePivot()
	{
		_shifted = true;
	}
	
	public void ShiftToOriginalPivot()
	{
		_shifted = false;
	}
}
