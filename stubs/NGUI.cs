// Stand-in for NGUI, which can't be had here: the tools, label and buttons that the game's scripts use.
using UnityEngine;

public static class NGUITools
{
    /// <summary>Shows or hides the object and its children; null does nothing.</summary>
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null)
            go.SetActive(state);
    }
}

public class UILabel : MonoBehaviour
{
    public string text;
}

public class UISprite : MonoBehaviour
{
    public string spriteName;
}

public class UIImageButton : MonoBehaviour
{
    public string normalSprite;
    public UISprite target;
}
