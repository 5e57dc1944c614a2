/*
 * Acts as a level exit that lights up once no enemies remain and, when collected, saves progress
 * and loads the next scene. Update watches the enemy count. Once a recount confirms zero, it swaps
 * the glow materials, recolors the label and shows the active door object. Collecting the door
 * calls Use, which starts a coroutine that saves, waits half a second, then loads the next scene
 * in place of the current one.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TriggerDoor : MonoBehaviour, ICollectible
{
    [SerializeField] bool _becomeExitWhenAllEnemiesDead = true;
    [SerializeField] GameObject _activeDoor = null;
    bool _isLevelExit = false;

    [SerializeField] Material _materialStrongGlow = null;
    [SerializeField] Renderer[] _rendererStrongGlow = null;
    [SerializeField] Material _materialMildGlow = null;
    [SerializeField] Renderer[] _rendererMildGlow = null;
    [SerializeField] Material _materialTextGlow = null;
    [SerializeField] TextMeshPro text = null;

    void Start()
    {
        // The active door stays hidden until Activate, which Update calls once the exit conditions
        // are met.
        _activeDoor.SetActive(false);
    }

    public void Activate()
    {
        _activeDoor.SetActive(true);
    }

    public void Use()
    {
        StartCoroutine(LevelTransitionRoutine(0.5f));
    }

    public IEnumerator LevelTransitionRoutine(float delay)
    {
        SingletonBehaviour<GameProgressManager>.Instance.SaveProgress();
        yield return new WaitForSeconds(delay);
        SingletonBehaviour<Experience>.Instance.NextScene.Load(LoadSceneMode.Single);
    }

    public void Collect(CharacterMovement character)
    {
        Use();
    }

    private void Update()
    {
        // Nothing happens during the first second after load, and a zero from the cached count is
        // checked again with a fresh count before the door changes.
        if (_becomeExitWhenAllEnemiesDead && !_isLevelExit && Time.timeSinceLevelLoad > 1f && SingletonBehaviour<UnitManager>.Instance.noOfEnemies <= 0)
        {
            SingletonBehaviour<UnitManager>.Instance.CalculateNumberOfEnemies();
            if (SingletonBehaviour<UnitManager>.Instance.noOfEnemies <= 0)
            {
                // This flag is set first so the block runs only once per door.
                _isLevelExit = true;
                for (int i = 0; i < _rendererStrongGlow.Length; i++)
                {
                    _rendererStrongGlow[i].sharedMaterial = _materialStrongGlow;
                }
                for (int i = 0; i < _rendererMildGlow.Length; i++)
                {
                    _rendererMildGlow[i].sharedMaterial = _materialMildGlow;
                }
                if (text != null)
                {
                    text.color = new Color(1f, 0.7f, 0.4f, 1f);
                    text.fontSharedMaterial = _materialTextGlow;
                }
                Activate();
            }
        }
    }

    public bool ImmediatelyCollect()
    {
        return true;
    }

    public float CollectRange()
    {
        return 1.2f;
    }
}
