/*
 * An empty ScriptableObject asset type, creatable from the Sound asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Impact Sound Bank", menuName = "Sound/Impact Sound Bank")]
public class ImpactSoundBank : ScriptableObject
{
}
