/*
 * Builds one panel per newly unlockable archetype, commits those unlocks, then resets the run's
 * promotion and progress. Continue steps through the panels by sliding this holder left 1920 units
 * per click. After the last panel it loads the archetype scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class UnlockScreen : MonoBehaviour
{
    [SerializeField] GameObject _architypeUnlockPrefab;

    [SerializeField] int _numberOfUnlocks;
    [SerializeField] int _numberOfClicks;

    [SerializeField] SceneReference _archetypeScene;
    [SerializeField] GameObject _continueButton;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(SetUpUnlocks());
    }

    public void Continue()
    {
        _continueButton.transform.DOPunchScale(new Vector3(0.25f, 0.25f), 0.25f * Time.timeScale, 10, 1);

        // For example, with 3 panels the clicks move to x -1920, then -3840, and the third click
        // loads the scene. With no panels, the first click loads it.
        if (_numberOfClicks + 1 < _numberOfUnlocks)
        {
            transform.DOLocalMoveX(-1920 * (_numberOfClicks + 1), 0.5f * Time.timeScale);
            _numberOfClicks += 1;
        }
        else
        {
            _archetypeScene.Load(UnityEngine.SceneManagement.LoadSceneMode.Single);
        }     
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator SetUpUnlocks()
    {
        yield return new WaitForSecondsRealtime(0.01f);
        for (int i = 0; i < UnlockManager.Instance._archetypes.Length; i++)
        {
            // This is the same test as in UnlockManager. It has to run before UnlockArchetypes
            // below, which sets these entries to 1 and would leave nothing to show.
            if (UnlockManager.Instance.unlocked[i] < 1 && PlayerPromotion.overallPromotionLevel >= UnlockManager.Instance._archetypes[i].promotionLevel && PlayerPromotion.bossesDefeated >= UnlockManager.Instance._archetypes[i].bossLevel)
            {

                var prefabInstance = Instantiate(_architypeUnlockPrefab, transform.position, transform.rotation);
                prefabInstance.transform.parent = transform;

                prefabInstance.transform.localScale = new Vector3(1, 1, 1);

                // The archetype is assigned right after Instantiate, before the panel's Start
                // reads it.
                prefabInstance.GetComponent<UnlockArchitypeUI>().archetype = UnlockManager.Instance._archetypes[i];

                _numberOfUnlocks++;
            }
        }

        UnlockManager.Instance.UnlockArchetypes();

        yield return new WaitForSecondsRealtime(0.1f);
        PlayerPromotion.Instance.ResetPromotion();

        GameProgressManager.Instance.ClearProgress();
    }
}
