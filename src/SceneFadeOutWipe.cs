/*
 * Plays a wipe that shrinks a hole over the screen around a followed transform, then loads the
 * next scene. FadeOut switches on the wipe's own camera and starts the shrink. LateUpdate scales
 * the hole toward zero and keeps it over the target's screen position. Once the hole is tiny, it
 * shows the loading text and loads the scene on the following LateUpdate.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneFadeOutWipe : SingletonBehaviour<SceneFadeOutWipe>
{
    [SerializeField] Transform _holeTransform;
    [SerializeField] float _fadeSpeed = 8;
    [SerializeField] Camera _camera;
    [SerializeField] GameObject _loadingText;

    [SerializeField] EffectSoundBank _fadeOutSound;

    [SerializeField] private SceneReference _nextScene;

    bool _isFading;

    public bool IsFading => _isFading;

    Transform _holeFollowTransform;

    protected override void Awake()
    {
        base.Awake();

        _camera.gameObject.SetActive(false);
        _loadingText.SetActive(false);
    }

    public void FadeOut(Transform followTransform)
    {
        _isFading = true;
        _camera.gameObject.SetActive(true);

        _holeFollowTransform = followTransform;

        _fadeOutSound.Play(followTransform.position);
    }

    bool _mustLoadScene;

    void LateUpdate()
    {
        if (Application.isEditor && Input.GetKeyDown(KeyCode.Equals))
        {
            FadeOut(SingletonBehaviour<UnitManager>.Instance.GetHero().Movement.Head.transform);
        }

        if (_mustLoadScene)
        {
            _nextScene.Load(LoadSceneMode.Single);
        }
        else
        if (_isFading)
        {
            // Each frame removes the fraction unscaledDeltaTime * _fadeSpeed of the remaining
            // size, independent of timeScale, while z is pinned to 0.03. For example, a speed of 8
            // at 60 fps shrinks x and y by about 13% per frame.
            _holeTransform.localScale = Vector3.Lerp(_holeTransform.localScale.WithZ(0.03f), Vector3.zero, Time.unscaledDeltaTime * _fadeSpeed);

            if (_holeFollowTransform != null && SingletonBehaviour<CameraManager>.HasInstance)
            {
                _holeTransform.position = _camera.ScreenToWorldPoint(SingletonBehaviour<CameraManager>.Instance.MainCamera.WorldToScreenPoint(_holeFollowTransform.position).WithZ(0.5f));
            }

            if (_holeTransform.localScale.x < 0.005f)
            {
                _holeTransform.gameObject.SetActive(false);
                _loadingText.SetActive(true);

                _mustLoadScene = true;
            }
        }
    }
}
