/// <summary>
/// The player's saved data.
/// </summary>
[System.Serializable]
public class UserData
{
    public int money;
}
