/*
 * Runs a bus boarding scene: after the bus parks, the people in list walk along the stop's route
 * one every 2 seconds, and once all of them are inactive the parent object is destroyed and
 * BusPeopleGoInOver is posted.
 */
using System.Collections.Generic;
using UnityEngine;

using System;
public class BusParkMission : MonoBehaviour
{

    public List<DancePeople> list;


    public BusRoadInfo info;

    private int nowindex = 0;

    // Use this for initialization
    void Start()
    {
        // Random.Range with ints excludes the upper bound, so 3 or 4 random people are removed;
        // Destroy and RemoveAt together keep list matching the scene.
        int removeNumber = UnityEngine.Random.Range(3, 5);
        for (int i = 0; i < removeNumber; i++)
        {
            int randomIndex = UnityEngine.Random.Range(0, list.Count);
            Destroy(list[randomIndex].gameObject);
            list.RemoveAt(randomIndex);
        }
    }

    void ParkOK(GameObject obj)
    {
        detect = true;
        info = obj.GetComponent<BusRoadInfo>();
        list[nowindex].WalkToTarget(info.list, true, 0f, -1);

        UITween.ShowTween("OpenBusDoor");

        Invoke("NextPeople", 2f);

        // Zero scale hides this object while Update keeps polling the people.
        transform.localScale = Vector3.zero;
    }

    void NextPeople()
    {
        nowindex += 1;
        if (nowindex < list.Count)
        {
            list[nowindex].WalkToTarget(info.list, true, 0f, -1);
            Invoke("NextPeople", 2f);
        }
    }

    bool detect = false;
    void Update()
    {
        if (!detect)
            return;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].gameObject.activeSelf)
            {
                return;
            }
        }
        Destroy(transform.parent.gameObject);
        UITween.HideTween("OpenBusDoor2");
    
        NotificationCenter.DefaultCenter.PostNotification(this, "BusPeopleGoInOver");
    }
}
