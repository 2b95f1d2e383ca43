// Stand-in for the Master Audio asset (DarkTonic.MasterAudio): there is no sound device, so a
// played sound is logged with its group and position.
using UnityEngine;

namespace DarkTonic.MasterAudio;

public class MasterAudio
{
    public static void PlaySound3DAtVector3(string sType, Vector3 sourcePosition) =>
        Debug.Log("Sound " + sType + " at " + sourcePosition);
}
