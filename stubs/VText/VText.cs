// Stand-in for VText (Virtence): the 3D text component holds the string it was given; nothing is drawn.
using UnityEngine;

namespace Virtence.VText
{
    public class VText : MonoBehaviour
    {
        [SerializeField] private string _text = "";

        public string text => _text;

        public void SetText(string text)
        {
            _text = text ?? "";
        }
    }
}
