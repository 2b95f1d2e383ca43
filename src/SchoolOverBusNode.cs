using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A school stop where pupils board the bus.
/// </summary>
public class SchoolOverBusNode : MonoBehaviour
{
    public List<DancePeople> getInList = new List<DancePeople>();
    public PeoplePositions peoplePositions;

    //已出发人数
    public int peopleIndex;

    public void NextPeople()
    {
        peopleIndex += 1;
    }
}
