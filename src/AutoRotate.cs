/*
 * Spins the object about one local axis at _rotationSpeed degrees per second, scaled by frame
 * time; any axis other than X or Y turns about Z.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour
{
	[SerializeField] float _rotationSpeed;
	[SerializeField] bool _clockWise;
	[SerializeField] SnapAxis _axis = SnapAxis.X;
	
	private void Update()
	{
		if (_axis == SnapAxis.X) {
			// _clockWise picks the positive sign; otherwise the angle is negated.
			transform.Rotate((_clockWise ? 1 : -1) * _rotationSpeed * Time.deltaTime, 0, 0, Space.Self);
		} else if (_axis == SnapAxis.Y) {
			transform.Rotate(0, (_clockWise ? 1 : -1) * _rotationSpeed * Time.deltaTime, 0, Space.Self);
		} else {
			transform.Rotate(0, 0, (_clockWise ? 1 : -1) * _rotationSpeed * Time.deltaTime, Space.Self);
		}
	}
}
