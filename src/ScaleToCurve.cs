using UnityEngine;

public class ScaleToCurve : MonoBehaviour
{
    [SerializeField] private AnimationCurve _curve;
    [SerializeField] private float _time = 2f;

    private float _counter;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        _counter += Time.deltaTime;
        var progress = Mathf.Clamp01(_counter / _time);
        if (progress < 1)
            transform.localScale = Vector3.one * _curve.Evaluate(progress);
        else
            Destroy(gameObject);
    }
}
