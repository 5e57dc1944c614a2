/*
 * Adds phrases that are handed out in order, wrapping back to the first; the index lives on the
 * shared asset instance.
 */
using UnityEngine;

public class AnimationMessageSpeachData : AnimationMessageData
{
    [TextArea]
    public string[] phrases = new string[0];

    private int _phraseIndex;

    public string GetNextPhrase()
    {
        string phrase = phrases[_phraseIndex % phrases.Length];
        _phraseIndex++;
        return phrase;
    }
}
