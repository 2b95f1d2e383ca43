using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A passenger: waits out delayTime, then walks the path point by point; boarding ends inside the
/// bus, getting off ends at the last point.
/// </summary>
public class DancePeople : MonoBehaviour
{
    //步行速度
    public float speed = 2f;

    public float walktime;
    public float delayTime;
    public bool isGetOn;

    private IList<Transform> path;
    private int pathIndex;
    private bool getIn;
    private bool walking;

    public void WalkToTarget(IList<Transform> path, bool getIn, float delaytime, int finishNodeType)
    {
        this.path = path;
        this.getIn = getIn;
        delayTime = delaytime;
        pathIndex = 0;
        walking = true;
    }

    public void CaculateWalkTime(Transform[] path)
    {
        float length = 0;
        for (int i = 1; i < path.Length; i++)
        {
            length += Vector3.Distance(path[i - 1].position, path[i].position);
        }
        walktime = length / speed;
    }

    public bool InActionState()
    {
        return walking;
    }

    public void SkipWalk()
    {
        transform.position = path[path.Count - 1].position;
        Arrive();
    }

    public bool InBusSpace()
    {
        return isGetOn;
    }

    void Update()
    {
        if (!walking) return;
        if (delayTime > 0)
        {
            delayTime -= Time.deltaTime;
            return;
        }
        Vector3 point = path[pathIndex].position;
        transform.position = Vector3.MoveTowards(transform.position, point, speed * Time.deltaTime);
        if (Vector3.Distance(transform.position, point) < 0.001f)
        {
            pathIndex += 1;
            if (pathIndex == path.Count) Arrive();
        }
    }

    private void Arrive()
    {
        walking = false;
        // A boarding passenger is inside the bus and no longer shown.
        if (getIn)
        {
            isGetOn = true;
            gameObject.SetActive(false);
        }
    }
}
