/*
 * Destroys its own GameObject on the first frame the linked object is gone or inactive, which
 * includes having no link at all; the link comes from the serialized field in Awake or from
 * SetOtherObject.
 */
using UnityEngine;

public class DestroyWithOtherObject : MonoBehaviour
{
    GameObject _otherObject;

    [SerializeField]
    GameObject _setOtherObject;

    private void Awake() {
        if (_setOtherObject != null) {
            SetOtherObject(_setOtherObject);
        }
    }

    public void SetOtherObject(GameObject otherObject) {
        _otherObject = otherObject;
    }

    void Update()
    {
        if (_otherObject == null || !_otherObject.activeSelf) {
            Destroy(gameObject);
        }
    }
}
