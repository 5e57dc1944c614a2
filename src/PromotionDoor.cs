/*
 * Runs a promotion door that registers itself with the Experience singleton. Start hides the open
 * door, its trigger, the glow and the star, and shows the unlit box. Activate waits 0.66 s, shows
 * the door and plays the opening, then enables the trigger one second later. The trigger therefore
 * becomes usable 1.66 s after the call. Collecting the door closes it and reports the entry to
 * Experience.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PromotionDoor : MonoBehaviour, ICollectible {

    [SerializeField]
    GameObject _activeDoor;
    [SerializeField]
    GameObject _activeDoorTrigger;

    FloorHolder _floorHolder;

    [SerializeField]
    Transform _doorObject;
    [SerializeField]
    Light _glow;
    [SerializeField]
    GameObject _star;

    [SerializeField]
    EffectSoundBank _openDoorSound;

    [SerializeField]
    bool _debugOpen;

    Color _lightColor;

    public FloorHolder FloorHolder {
        get { return _floorHolder; }
    }

    [SerializeField]
    GameObject _glowBox;

    [SerializeField]
    GameObject _offBox;

    void Start() {
        SingletonBehaviour<Experience>.Instance.RegisterPromotionDoor(this);
        _activeDoor.SetActive(false);
        _activeDoorTrigger.SetActive(false);
        // Holds the nearest FloorHolder on this object or a parent, and IsInFloor compares against
        // it.
        _floorHolder = GetComponentInParent<FloorHolder>();
        _glow.enabled = false;
        _star.SetActive(false);

        // Keeps the glow colour set in the inspector so that OpenDoor can fade back to it.
        _lightColor = _glow.color;

        if(_debugOpen) {
            Activate();
        }

        _glowBox.SetActive(false);
        _offBox.SetActive(true);
    }

    public bool IsInFloor(FloorHolder floorHolder) {
        return _floorHolder == floorHolder;
    }

    public void Activate() {
        StartCoroutine(ActivateRoutine());
    }

    IEnumerator ActivateRoutine() {

        yield return new WaitForSeconds(0.66f);

        _activeDoor.SetActive(true);
        OpenDoor();

        yield return new WaitForSeconds(1f);
        _activeDoorTrigger.SetActive(true);
    }

    public void Use() {
        _activeDoor.SetActive(false);
        _activeDoorTrigger.SetActive(false);
        CloseDoor();
        SingletonBehaviour<Experience>.Instance.EnterPromotionDoor();
    }

    public void Collect(CharacterMovement character) {
        Use();
    }


    public bool ImmediatelyCollect() {
        return true;
    }

    void OpenDoor() {
        // The tween time is 0.5 multiplied by Time.timeScale, so a time scale of 0.5 gives 0.25.
        _doorObject.DOLocalRotate(new Vector3(0, 120, 0), 0.5f * Time.timeScale);

        _glow.DOColor(_lightColor, 0.5f * Time.timeScale);
        // Setting the light to black makes the fade run from black up to the stored colour.
        _glow.color = Color.black;
        _glow.enabled = true;


        _star.SetActive(true);

        EffectSoundBankExtenstions.Play(_openDoorSound,transform.position);

        _glowBox.SetActive(true);
        _offBox.SetActive(false);
    }

    public void CloseDoor() {
        _doorObject.DOLocalRotate(new Vector3(0, 0, 0), 0.5f * Time.timeScale);

        _glow.enabled = false;

        _glowBox.SetActive(false);

        _star.SetActive(false);
        _offBox.SetActive(true);
    }

    public float CollectRange() {
        return 0.5f;
    }
}
