// Stand-in for Unity's UI package (UnityEngine.UI): a label that only holds its text; nothing is drawn.
namespace UnityEngine.UI;

public class Text : MonoBehaviour
{
    public string text;
}
