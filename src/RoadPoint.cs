using UnityEngine;

/// <summary>
/// A waypoint of the AI traffic; next is the one after it.
/// </summary>
public class RoadPoint : MonoBehaviour
{
    public RoadPoint next;
}
