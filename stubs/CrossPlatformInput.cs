// Stand-in for the Standard Assets' CrossPlatformInputManager: axes and buttons that the host
// sets in place of a keyboard, pad or touch screen.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput;

public static class CrossPlatformInputManager
{
    static readonly Dictionary<string, float> axes = new();
    static readonly HashSet<string> buttonsHeld = new();

    public static float GetAxis(string name) => axes.GetValueOrDefault(name);
    public static bool GetButton(string name) => buttonsHeld.Contains(name);

    public static void SetAxis(string name, float value) => axes[name] = value;
    public static void SetButtonDown(string name) => buttonsHeld.Add(name);
    public static void SetButtonUp(string name) => buttonsHeld.Remove(name);
}
