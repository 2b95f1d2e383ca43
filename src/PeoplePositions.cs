using UnityEngine;

/// <summary>
/// The spots where passengers may stand after getting off: one child each.
/// </summary>
public class PeoplePositions : MonoBehaviour
{
    public Transform RandomGetOffPosition()
    {
        return transform.GetChild(Random.Range(0, transform.childCount));
    }
}
