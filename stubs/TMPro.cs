// Stand-in for the Unity engine's text package (TMPro): the texts hold strings, and the host prints them.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : Component
    {
        public string text;
    }

    public class TextMeshProUGUI : Component
    {
        public string text;
    }
}
