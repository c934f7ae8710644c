// Stand-in for TextMesh Pro: TextMeshProUGUI (a UI text).
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
