/*
 * Shows one on-screen bar for whichever Health is assigned to enemyHealth and sets the width of
 * its fill along X from the normalized health.
 */
using UnityEngine;

public class EnemyHealthBar : SingletonBehaviour<EnemyHealthBar> {
    public Health enemyHealth;
    public Transform barFill;
    public GameObject barHolder;

    float disappearDelay = 2f;

    protected override void Awake() {
        base.Awake();
        // There is nothing to track at start, so the bar begins hidden.
        if (enemyHealth == null) {
            barHolder.SetActive(false);
        }
    }
    // Update is called once per frame
    void Update() {
        if (enemyHealth != null && enemyHealth.IsAlive) {
            barHolder.SetActive(true);
            disappearDelay = 2f;
        } else if (enemyHealth == null || enemyHealth.IsAlive == false) {
            if (barHolder.activeSelf) {
                if (disappearDelay > 0) {
                    disappearDelay -= Time.deltaTime;
                } else {
                    barHolder.SetActive(false);
                }
            }
        }

        if (enemyHealth != null) {
            barFill.transform.localScale = barFill.transform.localScale.WithX(enemyHealth.NormalizedHealth);
        }
    }
}
