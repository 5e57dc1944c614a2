using UnityEngine;

public class ReduceStickinessOverTime : MonoBehaviour
{

    [SerializeField]
    float reduceSpeed = 0.1f;
    ConsiderStickingBodyPart[] stickyParts;

    // Start is called before the first frame update
    void Start() {
        stickyParts = GetComponentsInChildren<ConsiderStickingBodyPart>();
    }

    // Update is called once per frame
    void Update() {

        foreach (ConsiderStickingBodyPart bodyPart in stickyParts) {
            bodyPart.BecomeLessSticky(reduceSpeed);
        }


    }
}
