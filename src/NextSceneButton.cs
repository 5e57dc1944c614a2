/*
 * Plays a sound when the button is submitted or clicked, then loads a scene on the next frame.
 * Players whose saved progress shows the nightmare flag go to the skip scene when one is assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class NextSceneButton : MonoBehaviour, ISubmitHandler
{
    [SerializeField] private SceneReference _nextScene;
    [SerializeField] private SceneReference _skipToIfHasPassedNightmare;
    [SerializeField] private EffectSoundBank _sound;

    /// <summary>
    /// Set by either input path and handled in Update, so the scene load runs in the frame after
    /// the sound starts.
    /// </summary>
    private bool _hasClicked;

    public void OnSubmit(BaseEventData eventData)
    {
        _hasClicked = true;
        _sound.Play(transform.position);
    }
    public void MouseSubmit()
    {
        _hasClicked = true;
        _sound.Play(transform.position);
    }

    void Update()
    {
        if (_hasClicked)
        {
            Cursor.visible = false;
            _hasClicked = false;
            // A missing key reads as 0, so such players fall through to _nextScene.
            if (PlayerPrefs.GetInt("Has_Been_Through_Nightmare") > 0)
            {
                if (!(_skipToIfHasPassedNightmare is null))
                {
                    _skipToIfHasPassedNightmare.Load();
                    return;
                }
            }
            _nextScene.Load();
        }
    }
}
