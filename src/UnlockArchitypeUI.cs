/*
 * Fills one unlock panel from the archetype assigned before Start: its icon, name, description,
 * and one card per starting move.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UnlockArchitypeUI : MonoBehaviour
{
    [HideInInspector] public OfficeArchitype archetype;

    [SerializeField] Transform _movesParent;
    [SerializeField] GameObject _emptyMoveCard;

    [SerializeField] Image _archetypeIcon;
    [SerializeField] TMP_Text _archetypeName;
    [SerializeField] TMP_Text _archetypeDescription;

    void Start()
    {
        _archetypeIcon.sprite = archetype.icon;

        _archetypeName.text = archetype.name;
        _archetypeDescription.text = archetype.description;

        for (int i = 0; i < archetype.startingMoves.Count; i++)
        {
            GameObject newMoveCard = Instantiate(_emptyMoveCard, transform.position, transform.rotation);
            // SetParent keeps the world placement, which can change the local scale, so the scale
            // is reset to one after parenting.
            newMoveCard.transform.SetParent(_movesParent.transform);

            // This takes the second Image found in the card's hierarchy, so the prefab needs at
            // least two.
            newMoveCard.GetComponentsInChildren<Image>()[1].sprite = archetype.startingMoves[i].icon;

            newMoveCard.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    void Update()
    {
        
    }
}
