/*
 * Scales a unit's Health once at startup by the PlayerPromotion difficulty: levels 1 and 2 each
 * apply their own multiplier and refill current health, and any other level leaves it unchanged.
 */
using UnityEngine;

public class AdjustHealthBasedOnDifficulty : MonoBehaviour
{
    [SerializeField]
    private float healthMultiplerAtDifficultyOne = 1.3f;
    [SerializeField]
    private float healthMultiplerAtDifficultyTwo = 1.6f;


    // Start is called before the first frame update
    void Start()
    {
       if (SingletonBehaviour<PlayerPromotion>.Instance.difficultyLevel > 0)
        {
            Health health = GetComponent<Health>();
            if (SingletonBehaviour<PlayerPromotion>.Instance.difficultyLevel == 1)
            {
                // Rounded to a whole value; e.g. maxHealth 10 becomes 13 here, or 16 at level 2,
                // and current health is then set to match.
                health.maxHealth = Mathf.Round(health.maxHealth * healthMultiplerAtDifficultyOne);
                health.SetCurrentHealth(health.maxHealth);
            }
            if (SingletonBehaviour<PlayerPromotion>.Instance.difficultyLevel == 2)
            {
                health.maxHealth = Mathf.Round(health.maxHealth * healthMultiplerAtDifficultyTwo);
                health.SetCurrentHealth(health.maxHealth);
            }
        }
      

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
