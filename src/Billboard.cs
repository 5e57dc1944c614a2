/*
 * Every frame, resets the object's world rotation to the identity, so it faces world forward
 * whatever its parent's rotation.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
	private void Update()
	{
		transform.rotation = Quaternion.LookRotation(Vector3.forward);
	}
}
