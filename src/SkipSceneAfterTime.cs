/*
 * After a delay, which starts counting 0.1 s into the level, it starts a scene fade-out centred on
 * the hero's torso. From then on it lowers the volume and pitch of the listed audio sources each
 * frame.
 */
using UnityEngine;

public class SkipSceneAfterTime : MonoBehaviour
{
    [SerializeField] private float delay = 10f;

    private bool _hasSkipped;

    [SerializeField] private AudioSource[] _audioSources;

    void Start()
    {
    }

    void Update()
    {
        // The _hasSkipped flag makes the fade start only once.
        if (!_hasSkipped && Time.timeSinceLevelLoad > 0.1f)
        {
            delay -= Time.deltaTime;

            if (delay <= 0)
            {
                SceneFadeOutWipe.Instance.FadeOut(UnitManager.Instance.GetHero().Movement.Torso.transform);
                _hasSkipped = true;
            }
        }

        //Fade out volume
        if (_hasSkipped)
        {
            foreach (var src in _audioSources)
            {
                // Example: volume 1 reaches 0 after about 6.7 s (1 / 0.15), and pitch 1 reaches
                // 0.33 after about 1.3 s (0.67 / 0.5).
                src.volume = Mathf.MoveTowards(src.volume, 0, Time.deltaTime * 0.15f);
                src.pitch = Mathf.MoveTowards(src.pitch, 0.33f, Time.deltaTime * 0.50f);
            }
        }
    }
}
