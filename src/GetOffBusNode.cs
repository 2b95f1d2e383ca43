using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A stop where passengers get off the bus.
/// </summary>
public class GetOffBusNode : MonoBehaviour
{
    public List<DancePeople> getOutList = new List<DancePeople>();
    public PeoplePositions peoplePositions;

    //已出发人数
    public int peopleIndex;

    public void NextPeople()
    {
        peopleIndex += 1;
    }
}
