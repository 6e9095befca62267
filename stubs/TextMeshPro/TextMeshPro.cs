// Stand-in for TextMeshPro (TMPro): world-space text that holds its string.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
