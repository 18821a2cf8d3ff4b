// Stands in for the Unity engine's TextMesh Pro: texts hold their string and colour, nothing is
// drawn (written here, not Unity's code).
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text;
        public Color color = Color.white;
    }

    public class TMP_InputField : MonoBehaviour { }
}
