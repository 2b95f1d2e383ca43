using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A UI piece known by its object's name: ShowTween turns on, HideTween turns off every piece of
/// that name.
/// </summary>
public class UITween : MonoBehaviour
{
    private static List<UITween> tweens = new List<UITween>();

    void Awake()
    {
        tweens.Add(this);
    }

    public static void ShowTween(string name)
    {
        SetShown(name, true);
    }

    public static void HideTween(string name)
    {
        SetShown(name, false);
    }

    private static void SetShown(string name, bool shown)
    {
        for (int i = 0; i < tweens.Count; i++)
        {
            if (tweens[i] && tweens[i].gameObject.name == name)
            {
                tweens[i].gameObject.SetActive(shown);
            }
        }
    }
}
