/*
 * Shows health as a bar scaled on X, with current and max values shown as floored numbers.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : SingletonBehaviour<HealthBar> {
    [SerializeField]
    private Transform _healthBar;

    [SerializeField]
    private TextMeshProUGUI _healthText;

    [SerializeField]
    private TextMeshProUGUI _maxHealthText;

    public void UpdateHealthBar(float currentHealth, float maxHealth) {

        // The bar's scale is the health fraction, so 30/120 gives 0.25. The tween length is
        // multiplied by timeScale.
        _healthBar.DOScaleX(currentHealth/maxHealth, 0.5f* Time.timeScale);
        _healthText.text = Mathf.Floor(currentHealth).ToString();
        _maxHealthText.text = Mathf.Floor(maxHealth).ToString();

    }
}
