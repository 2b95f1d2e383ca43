// Stand-in for ETCInput of the EasyTouch Controls asset: the on-screen sticks' axes, set by the host.
using System.Collections.Generic;

public static class ETCInput
{
    static readonly Dictionary<string, float> axes = new();

    public static float GetAxis(string name) => axes.GetValueOrDefault(name);

    public static void SetAxis(string name, float value) => axes[name] = value;
}
