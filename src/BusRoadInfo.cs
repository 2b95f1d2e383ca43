/*
 * Schedules people walking onto or off a bus. Each run builds a path per person, orders the group
 * by walk time and chains start delays so arrivals are spaced by about minInterval, then records
 * the timings in timeList and updates the rider list. currentPeoplelist holds the passengers:
 * getting on appends a node's list to it, and getting off hands it back to the node. getInMission,
 * set by whichever overload is called, decides the path shape and the sort direction.
 */
using DG.Tweening;
using TypeSafe;
using System.Collections.Generic;
using UnityEngine;

public class BusRoadInfo : MonoBehaviour
{
    //站位置缓存
    public List<Transform> getOffPathList = new List<Transform>();

    //路径信息
    public Transform[] list;
     
    ///得到的时间集合
    public List<Vector3> timeList = new List<Vector3>();



    public int peopleIndex;
    public List<DancePeople> currentPeoplelist = new List<DancePeople>();

    //最小间距
    public float minInterval = 0.5f;

    //最大间距
    public float maxInterval = 1f;

    public GetOnBusNode currentOnBus;
    public GetOffBusNode currentOffBus;
    public SchoolOverBusNode currentFinishSchool;

    /// <summary>
    /// Fills getOffPathList from the GetOffPath children in reverse child order, so the last child
    /// becomes the first point, which is also where leaving people are placed.
    /// </summary>
    [ContextMenu("获取下车点")]
    private void GetOffPoint()
    {
        getOffPathList.Clear();
        var getOffparents = transform.parent.FindChild("RoadInfoPositon").FindChild("GetOffPath");
        for (int i = getOffparents.childCount - 1; i >= 0; i--)
        {
            getOffPathList.Add(getOffparents.GetChild(i));
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    private bool getInMission = false;

    /// <summary>
    /// Only stores the node; nobody starts walking until StartWalk runs.
    /// </summary>
    public void StartFinishSchoolWalk(SchoolOverBusNode targetMission)
    {
        currentFinishSchool = targetMission;
    }

    public void StartWalk(SchoolOverBusNode targetMission)
    {
        currentFinishSchool = targetMission;
        getInMission = true;
        StartWalk();
    }

    [ContextMenu("StartWalk")]
    public void StartWalk()
    {
        // People come from the node's getInList when a node is set, else from the current
        // passengers.
        List<DancePeople> newFinishlist = new List<DancePeople>();

        if (currentFinishSchool)
        {
            newFinishlist.AddRange(currentFinishSchool.getInList);
        }
        else
        {
            newFinishlist.AddRange(currentPeoplelist);
        }

        for (int i = 0; i < newFinishlist.Count; i++)
        {
            var path = GetPath(getInMission, newFinishlist[i], currentFinishSchool.peoplePositions);
            // Each walk is started with delaytime 100, and delayTime is assigned afterwards from
            // the ordering below; the walktime from CaculateWalkTime is what the sort and the
            // delays use.
            newFinishlist[i].WalkToTarget(path, getInMission, delaytime: 100, finishNodeType: 0);
            newFinishlist[i].CaculateWalkTime(path.ToArray());
            currentFinishSchool.NextPeople();
        }
        if (getInMission)
        {
            // Boarding sorts by ascending walk time and leaving by descending; the compare
            // truncates to hundredths, so times closer than 0.01 tie.
            newFinishlist.Sort((a, b) => { return (int)(a.walktime*100 )-  (int)(b.walktime*100); });
        }
        else
        {
            newFinishlist.Sort((a, b) => { return (int)(b.walktime * 100 )-  (int)(a.walktime * 100); });
        }
        for (int i = 0; i < newFinishlist.Count; i++)
        {
            if (i == 0)
            {
                newFinishlist[i].delayTime = 0.01f;
            }
            else
            {
                // Aims for this person to finish minInterval after the previous one, clamped
                // between 0.01 and the previous start plus maxInterval. With minInterval 0.5 and
                // maxInterval 1: a previous walktime of 5 with delay 0.01 and this walktime of 4
                // gives 5+0.01-4+0.5=1.51, capped to 1.01; a previous 4 and this 5 gives -0.49,
                // raised to 0.01.
                newFinishlist[i].delayTime = Mathf.Clamp(newFinishlist[i - 1].walktime + Mathf.Clamp(newFinishlist[i - 1].delayTime, 0, 100) - newFinishlist[i].walktime + minInterval, 0.01f, Mathf.Clamp(newFinishlist[i - 1].delayTime, 0, 100) + maxInterval);
            }
        }
        timeList.Clear();
        for (int i = 0; i < newFinishlist.Count; i++)
        {
            timeList.Add(GetTimeInfo(newFinishlist[i]));
            // Sibling order follows start order.
            newFinishlist[i].transform.SetSiblingIndex(i);
            newFinishlist[i].gameObject.SetActive( true);
        }

        if (getInMission)
        {
            currentPeoplelist.AddRange(currentFinishSchool.getInList.ToArray());
        }
        else
        {
            currentFinishSchool.getInList.Clear();
            currentFinishSchool.getInList.AddRange(currentPeoplelist);
        }
        // Clearing the node makes a later run without a node fall back to currentPeoplelist.
        currentFinishSchool = null;
    }

    public void StartWalk(GetOffBusNode targetMission)
    {
        currentOffBus = targetMission;
        getInMission = false;
        StartOffBusWalk();
    }

    public void StartOffBusWalk()
    {
        List<DancePeople> newFinishlist = new List<DancePeople>();

        if (currentOffBus)
        {
            newFinishlist.AddRange(currentOffBus.getOutList);
        }
        else
        {
            newFinishlist.AddRange(currentPeoplelist);
        }


        for (int i = 0; i < newFinishlist.Count; i++)
        {
            var path = GetPath(getInMission, newFinishlist[i], currentOffBus.peoplePositions);
            // Each leaving passenger is moved to the first get-off point, so getOffPathList must
            // not be empty.
            newFinishlist[i].transform.position = getOffPathList[0].position;
            newFinishlist[i].transform.rotation = getOffPathList[0].rotation;
            newFinishlist[i].transform.localScale = Vector3.one;
            newFinishlist[i].isGetOn = false;

            currentOffBus.NextPeople();

            newFinishlist[i].WalkToTarget(path, getInMission, delaytime: 100, finishNodeType: 0);
            newFinishlist[i].CaculateWalkTime(path.ToArray());
        }

        if (getInMission)
        {
            newFinishlist.Sort((a, b) => { return (int)(a.walktime * 100) - (int)(b.walktime * 100); });
        }
        else
        {
            newFinishlist.Sort((a, b) => { return (int)(b.walktime * 100) - (int)(a.walktime * 100); });
        }
        for (int i = 0; i < newFinishlist.Count; i++)
        {
            if (i == 0)
            {
                newFinishlist[i].delayTime = 0.01f;
            }
            else
            {
                newFinishlist[i].delayTime = Mathf.Clamp(newFinishlist[i - 1].walktime + Mathf.Clamp(newFinishlist[i - 1].delayTime, 0, 100) - newFinishlist[i].walktime + minInterval, 0.01f, Mathf.Clamp(newFinishlist[i - 1].delayTime, 0, 100) + maxInterval);
            }
        }
        ///刷新计时器测试
        timeList.Clear();
        for (int i = 0; i < newFinishlist.Count; i++)
        {
            timeList.Add(GetTimeInfo(newFinishlist[i]));
            newFinishlist[i].transform.SetSiblingIndex(i);
            newFinishlist[i].gameObject.SetActive(true);
        }

        if (getInMission)
        {
            currentPeoplelist.AddRange(currentOffBus.getOutList.ToArray());
        }
        else
        {
            currentOffBus.getOutList.Clear();
            currentOffBus.getOutList.AddRange(currentPeoplelist);
        }
        currentOffBus = null;
    }

    public void SkipWalk()
    {
        // Only people still in an action state are skipped.
        for (int i = 0; i < currentPeoplelist.Count; i++)
        {
            if (currentPeoplelist[i].InActionState())
            {
                currentPeoplelist[i].SkipWalk();
            }
        }
    }

    //得到开始时间偏移量
    public Vector3 GetTimeInfo(DancePeople people)
    {
        // x is the walk time, y the start delay and z the time the walk ends, each truncated to
        // hundredths.
        Vector3 returnV3 = new Vector3(GetFormatFloat(people.walktime), GetFormatFloat(people.delayTime), 0);
        returnV3.z = returnV3.x + returnV3.y;
        return returnV3;
    }

    public float GetFormatFloat(float value)
    {
        // Truncates toward zero rather than rounding: 1.239 becomes 1.23 and -1.239 becomes -1.23.
        return  ((int)(value * 100))/100f;
    }

    /// <summary>
    /// Boarding paths start at the person's own transform and then follow list; leaving paths
    /// follow getOffPathList and end at a random spot from positions.
    /// </summary>
    public List<Transform> GetPath(bool getInFlag, DancePeople targetPeople, PeoplePositions positions)
    {
        List<Transform> returnList = new List<Transform>();
        //上车
        if (getInFlag)
        {
            returnList.Add(targetPeople.transform);
            returnList.AddRange(list);
        }
        //下车
        else
        {
            returnList.AddRange(getOffPathList);
            returnList.Add(positions.RandomGetOffPosition());
        }
        return returnList;
    }

    public int PassagerNumber()
    {
        int nowNumber = 0;
        for (int i = 0; i < currentPeoplelist.Count; i++)
        {
            // Destroyed entries test false and are skipped.
            if (currentPeoplelist[i])
            {
                if (currentPeoplelist[i].InBusSpace())
                {
                    nowNumber += 1;
                }
            }
        }
        return nowNumber;
    }
}
