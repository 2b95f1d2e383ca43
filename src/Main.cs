using UnityEngine;

/// <summary>
/// The game's root object; Sington() returns the one in the scene.
/// </summary>
public class Main : MonoBehaviour
{
    private static Main instance;

    public UserData userData = new UserData();

    void Awake()
    {
        instance = this;
    }

    public static Main Sington()
    {
        return instance;
    }

    public UserData GetUserData()
    {
        return userData;
    }
}
