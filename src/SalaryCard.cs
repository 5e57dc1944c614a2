/*
 * One salary option on the salary screen, driven by UI events: hover calls ScaleIncrease and
 * DecreaseIncrease, and choosing calls SelectCard. Fail either accepts the card anyway or marks it
 * rejected. Selecting writes the card's difficulty level into PlayerPromotion, saves it, and asks
 * the owning SalaryScreen to exit. The rejected state in _hasFailed lasts for the card's lifetime,
 * so later hovers keep showing the rejection text.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.EventSystems;

public class SalaryCard : MonoBehaviour
{
    public SalaryScreen salaryScreen;
    public GameObject failSprite;
    /// <summary>
    /// True while the card is enlarged, so the grow tween and hover sound do not repeat on every
    /// hover event.
    /// </summary>
    private bool hasIncreased;

    [SerializeField] private EffectSoundBank _yesClickSound;
    [SerializeField] private EffectSoundBank _noClickSound;
    [SerializeField] private EffectSoundBank _hoverOverSound;
    [SerializeField] private string _description = "";
    [SerializeField] private TextMeshProUGUI _descriptionText;
    [SerializeField] private GameObject _border;

    bool _hasFailed;
    [SerializeField] int _difficultyLevel;

    void Awake()
    {
        failSprite.SetActive(false);
        _border.SetActive(false);
    }

    public void SelectCard()
    {
        _yesClickSound.Play(transform.position);

        PlayerPromotion.Instance.difficultyLevel = _difficultyLevel;

        PlayerPromotion.Instance.SavePlayerPromotion();

        salaryScreen.Exit();
    }

    public void Fail()
    {
        // A minimum wage at or above this card's level turns a failure into a selection. For
        // example, wage 2 with level 2 selects the card, while wage 1 rejects it.
        if (UnlockManager.Instance.minimumWage >= _difficultyLevel)
        {
            SelectCard();
            return;
        }

        failSprite.SetActive(true);
        _border.SetActive(false);

        _hasFailed = true;

        _descriptionText.text = "REJECTED";

        _noClickSound.Play(transform.position);

        UIShake.Instance.ShakeRumble(0.4f, 1, 2, 1);
    }

    public void ScaleIncrease()
    {
        if (!hasIncreased)
        {
            transform.DOScale(1.25f, 0.25f * Time.timeScale);
            _hoverOverSound.Play(transform.position);
            hasIncreased = true;
        }

        if (!_hasFailed)
        {
            _border.SetActive(true);
            _descriptionText.text = _description;
        }
        else
        {
            _descriptionText.text = "REJECTED";
        }
    }

    public void DecreaseIncrease()
    {
        if (hasIncreased)
        {
            transform.DOScale(1f, 0.25f * Time.timeScale);
            hasIncreased = false;
            _border.SetActive(false);
        }
    }
}
