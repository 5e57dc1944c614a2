/*
 * Moves the object along z, wraps it back by a loop length once it passes an end point, and fades
 * its audio by the camera's distance.
 */
using Q42.WaitForExtensions;
using UnityEngine;

public class LoopingCar : MonoBehaviour
{
    [SerializeField] private float _loopEndZ = -2f;

    [SerializeField] private float _zSpeed = -10f;
    [SerializeField] private float _zLoopLength = 7f;

    private AudioSource _audio;
    
    
    void Start()
    {
        _audio = GetComponent<AudioSource>();
    }

    void Update()
    {
        transform.position += new Vector3(0, 0, _zSpeed) * Time.deltaTime;

        // E.g. with speed -10, end -2 and length 7, crossing z -2.1 jumps the object to 4.9.
        if (_zSpeed < 0 && transform.position.z < this._loopEndZ)
        {
            transform.position += new Vector3(0, 0, _zLoopLength);
        }
        if (_zSpeed > 0 && transform.position.z > this._loopEndZ)
        {
            transform.position += new Vector3(0, 0, -_zLoopLength);
        }

        // With the camera more than 10 units further along x, the volume fades out slowly;
        // otherwise it rises faster toward 0.11.
        if (CameraManager.Instance.transform.position.x > transform.position.x + 10)
        {
            _audio.volume = Mathf.MoveTowards(_audio.volume, 0f, Time.deltaTime * 0.02f);
        }
        else
        {
            _audio.volume = Mathf.MoveTowards(_audio.volume, 0.11f, Time.deltaTime * 0.07f);
        }
    }
}
