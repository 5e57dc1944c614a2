/*
 * Backs a name input field capped at 8 characters. Each non-empty edit updates the shared friend
 * name, saves promotion data and plays a typing sound. SaveFriendsName also writes the name to
 * PlayerPrefs.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class JobInputField : MonoBehaviour
{
    [SerializeField]
    private TMP_InputField _nameInput;

    [SerializeField]
    private EffectSoundBank _typingSound;

    // Start is called before the first frame update
    void Start()
    {
        _nameInput.characterLimit = 8;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SaveFriendsName() {
        Debug.Log("_nameInput.text "+ _nameInput.text);

        // Empty text is ignored, so clearing the field keeps the last stored name.
        if (!_nameInput.text.IsNullOrEmpty()) {
            PlayerPrefs.SetString("friendName", _nameInput.text);
            PlayerPromotion.friendsName = _nameInput.text;
            SingletonBehaviour<PlayerPromotion>.Instance.SavePlayerPromotion();
        }
    }

    public void Typing() {

        Debug.Log(" Typing _nameInput.text " + _nameInput.text);
        

        if (!_nameInput.text.IsNullOrEmpty()) {
            // These are static fields, so the name is shared without needing a reference to this
            // object.
            FriendsNameText.friendNameText = _nameInput.text;

            PlayerPromotion.friendsName = _nameInput.text;

            SingletonBehaviour<PlayerPromotion>.Instance.SavePlayerPromotion();

            _typingSound.Play(transform.position);
        }
    }
}
