/*
 * Shows a friend's name once, then hides itself after the hero has spent some time near it.
 */
using TMPro;
using UnityEngine;

public class FriendsNameText : MonoBehaviour {
    [SerializeField]
    private float _displayTime = 7f;

    public static string friendNameText = "";

    private float counter;

    private bool _firstFrame = true;
    void LateUpdate() {
        
        // Only the first LateUpdate sets the text. The static name is used first, then the saved
        // friendName preference, and with neither the text is left as it is.
        if (_firstFrame) {
            Debug.Log("first frame... Set friend text " + friendNameText);
            _firstFrame = false;
            if (!friendNameText.IsNullOrEmpty()) {
                GetComponent<TextMeshPro>().text = friendNameText.ToUpper();
            } else {
                string savedName = PlayerPrefs.GetString("friendName");
                Debug.Log("Set friend text from player prefs " +savedName);
                if (!savedName.IsNullOrEmpty()) {
                    GetComponent<TextMeshPro>().text = savedName.ToUpper();
                }
            }
        }

        
        Unit hero = SingletonBehaviour<UnitManager>.Instance.GetHero();

        // Time counts whenever the hero is less than 4 units above this object or anywhere below
        // it. The counter never resets, so the default 7 seconds add up across visits.
        if (hero != null && hero.Position.y - transform.position.y < 4) {
            counter += Time.deltaTime;
            if (counter >= _displayTime) {
                gameObject.SetActive(false);
            }
        }
    }

}
