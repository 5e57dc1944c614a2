/*
 * Each instance shows the next tip in order, because a shared static counter advances in every
 * Awake and wraps by modulo. _tips must be non-empty.
 */
using UnityEngine;
using Virtence.VText;
using TMPro;

public class ThumbTips : MonoBehaviour
{
    static int _tipIndex = -1;

    [SerializeField] VText text;
    [SerializeField] TextMeshPro TMProText;

    [SerializeField, TextArea] string[] _tips;

    void Awake()
    {
        _tipIndex++;
    }

    void Start()
    {
        text.SetText(_tips[_tipIndex % _tips.Length]);
        TMProText.text = _tips[_tipIndex % _tips.Length];
    }
}
