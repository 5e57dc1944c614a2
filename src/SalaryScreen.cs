/*
 * Runs the salary-choice screen. It slides a holder panel up from below on load and keeps
 * selection locked onto one of the salary card buttons. After a card calls Exit, it disables the
 * cards, shows the archetype screen and slides the holder up to its final spot. Update treats
 * _moving and _hasExited as two phases: before exit it slides toward y -1000, after exit it slides
 * to y 0, and each slide ends with a screen shake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SalaryScreen : MonoBehaviour
{
    [SerializeField] GameObject _architypeScreen;
    [SerializeField] RectTransform _welcomeScreenHolder;

    bool _hasExited = false;
    bool _moving = false;
    bool _transferredSelection;

    [SerializeField] SalaryCard _startCard;

    EventSystem eventSystem;
    [SerializeField] ArchetypeManager _archetypeManager;
    [SerializeField] private EffectSoundBank _appearSound;

    [SerializeField] Button[] _salaryCards;

    void Awake()
    {
        _architypeScreen.gameObject.SetActive(false);
        // The holder starts 2000 units below. The entry slide in Update moves it to -1000 at 3400
        // units per second, which takes about 0.3 seconds.
        _welcomeScreenHolder.anchoredPosition = _welcomeScreenHolder.anchoredPosition.WithY(-2000);

        _moving = true;
    }

    void Start()
    {
        eventSystem = FindObjectOfType<EventSystem>();

        _startCard.ScaleIncrease();

        eventSystem.firstSelectedGameObject = _startCard.gameObject;
        eventSystem.SetSelectedGameObject(_startCard.gameObject);

        _appearSound.Play(transform.position);
    }

    public void Exit()
    {
        StartCoroutine(ExitRoutine());
    }

    private IEnumerator ExitRoutine()
    {
        // This short pause uses real time, so it still runs out if Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(0.1f);

        _hasExited = true;
        _moving = true;

        for (int i = 0; i < _salaryCards.Length; i++)
        {
            _salaryCards[i].enabled = false;
        }

        _architypeScreen.gameObject.SetActive(true);
    }

    void Update()
    {
        bool isSelfSelected = false;

        // While the screen is active, any selection other than one of the card buttons is undone
        // by reselecting the start card.
        for (int i = 0; i < _salaryCards.Length; i++)
        {
            if (eventSystem.currentSelectedGameObject == _salaryCards[i].gameObject)
            {
                isSelfSelected = true;
            }
        }

        if (!isSelfSelected && !_hasExited)
        {
            Debug.LogError("Lost selection ");
            eventSystem.SetSelectedGameObject(_startCard.gameObject);
        }

        if (_hasExited && _moving)
        {
            _welcomeScreenHolder.anchoredPosition = Vector2.MoveTowards(_welcomeScreenHolder.anchoredPosition, _welcomeScreenHolder.anchoredPosition.WithY(0), Time.deltaTime * 3000);

            // Reaching y 0 ends the second slide and hands selection to the archetype screen.
            if (_welcomeScreenHolder.anchoredPosition.y >= 0)
            {
                UIShake.Instance.ShakeY(0.7f, 1.8f);

                _moving = false;
                _archetypeManager.SelectFirstArchetype();
            }
        }
        else
        {
            if (_moving)
            {
                _welcomeScreenHolder.anchoredPosition = Vector2.MoveTowards(_welcomeScreenHolder.anchoredPosition, _welcomeScreenHolder.anchoredPosition.WithY(-1000), Time.deltaTime * 3400);

                if (_welcomeScreenHolder.anchoredPosition.y >= -1000)
                {
                    UIShake.Instance.ShakeY(0.4f, 1.8f);

                    _moving = false;
                }
            }

        }
    }
}
