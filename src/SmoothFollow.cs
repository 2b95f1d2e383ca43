/*
 * Camera rig that follows target using named SmoothFollowData presets, which are applied as copies
 * so per-frame changes leave cameraList alone. UpdateCamera, run from the loop that updateType
 * names, eases the rig's rotation and places a child called AnchorPoint behind it, with optional
 * jump tilt, drifting offsets and a wall check that shortens the distance. Update also measures
 * the target's velocity for the jump tilt.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
    //目標位置
    public Transform target;

    //更新方式.
    public SmoothFollowUpdateType updateType = SmoothFollowUpdateType.LateUpdate;


    Vector3 wantAngle;
    Vector3 wantPosition;
    public SmoothFollowData nowFollowData;
    public Vector3 crossWallOffset = Vector3.zero;

    float jumpangleOffset = 0f;

    //注視點
    private Transform AnchorPoint;
    public List<SmoothFollowData> cameraList = new List<SmoothFollowData>();
    private SmoothFollowData sfdsave;

    public SmoothFollowEvent OnChangeTarget;
    public SmoothFollowEvent OnChangeCamera;

    float rayKeepTime;

    //目标速度
    Vector3 oldSpeed = Vector3.zero;
    public Vector3 targetSpeed = Vector3.zero;

    Transform nextTarget = null;

    bool fixPosition = true;

    void Start()
    {
        if (nowFollowData != null)
        {
            GetCameraValue(nowFollowData, false);
        }
    }



    public SmoothFollowData ReturnCamera(string getCameraName)
    {
        for (int i = 0; i < cameraList.Count; i++)
        {
            if (cameraList[i].name == getCameraName) return cameraList[i];
        }
        return null;
    }

    public void ChangeTargetAtNext(Transform newTarget)
    {
        nextTarget = newTarget;
    }


    /// <summary>
    /// Switches at once and raises OnChangeTarget with the live preset.
    /// </summary>
    public void ChangeTargetNow(Transform newTarget)
    {
        target = newTarget;

        if (OnChangeTarget != null) OnChangeTarget(target, nowFollowData);
    }

    /// <summary>
    /// Replaces every entry with that name by newData itself, not a copy; the live preset is not
    /// changed.
    /// </summary>
    public void FreashCameraData(string getCameraName, SmoothFollowData newData)
    {
        for (int i = 0; i < cameraList.Count; i++)
        {
            if (cameraList[i].name == getCameraName)
            {
                cameraList[i] = newData;
            }
        }
    }

    /// <summary>
    /// The preset is looked up now; after ftime seconds FadeChange2 applies it without smoothing,
    /// and a missing name only logs a message then.
    /// </summary>
    public void ChangeCameraByNameWithFade(string getCameraName, float ftime = 0.5f, float keeptime = 0)
    {
        sfdsave = ReturnCamera(getCameraName);
        FadeEffect.DoFade(ftime, gameObject, "FadeChange", keeptime);
        Invoke("FadeChange2", ftime);
    }

    /// <summary>
    /// Replaces only the first entry with a matching name, storing a copy; with no match nothing
    /// changes.
    /// </summary>
    public void OverrideCamera(SmoothFollowData cdata)
    {
        for (int i = 0; i < cameraList.Count; i++)
        {
            if (cameraList[i].name == cdata.name)
            {
                cameraList[i] = cdata.Copy();
                if (nowFollowData.name == cameraList[i].name)
                {
                    // The live preset becomes a copy of the new entry, so its per-frame edits
                    // leave the stored preset untouched.
                    nowFollowData = cameraList[i].Copy();
                    // oldDistance is reset so the wall check measures against the new preset's
                    // full distance.
                    oldDistance = nowFollowData.distance;
                }
                Debug.Log("Override:" + cdata.name);
                return;
            }
        }
    }

    private void FadeChange()
    {

    }

    private void FadeChange2()
    {
        GetCameraValue(sfdsave, false);
    }

    public void ChangeCameraByName(string getCameraName, bool smooth = true)
    {
        GetCameraValue(ReturnCamera(getCameraName), smooth);
    }

    private void GetCameraValue(SmoothFollowData data, bool smooth = true)
    {
        if (data != null)
        {
            nowFollowData = data.Copy();
            oldDistance = nowFollowData.distance;
            // Snapping runs UpdateCamera unsmoothed three times: the first pass may only look up
            // AnchorPoint, and a later one places the anchor at any distance the wall check
            // shortened. wantAngle and wantPosition are then seeded from the snapped pose.
            if (!smooth)
            {
                UpdateCamera(true);
                UpdateCamera(true);
                UpdateCamera(true);
                wantAngle = transform.eulerAngles;
                wantPosition = transform.FindChild("AnchorPoint").localPosition;
            }
            // The queued target takes effect only after the snap, so the snap still uses the old
            // target.
            if (nextTarget != null)
            {
                target = nextTarget;
                nextTarget = null;
            }
            Debug.Log("changeto" + nowFollowData.name);
            if (OnChangeCamera != null) OnChangeCamera(target, nowFollowData);
        }
        else
        {
            Debug.Log("没有这个名字的摄像头.");
        }
    }

    bool isShaking;
    public void ShakeCamera(float duration, float strength = 1, int vibrato = 10, float randmness = 90, bool snapping = false)
    {
        // Needs AnchorPoint already found; the shake moves the child camera, and ShakeOver puts it
        // back at local zero so a new shake can start.
        if (!isShaking && nowFollowData.useShake)
        {
            AnchorPoint.GetComponentInChildren<Camera>().transform.DOShakePosition(duration, strength, vibrato, randmness, snapping).OnComplete(ShakeOver);
            isShaking = true;
            Debug.Log("Shake");
        }
    }

    private void ShakeOver()
    {
        AnchorPoint.GetComponentInChildren<Camera>().transform.localPosition = Vector3.zero;
        isShaking = false;
    }

    float oldDistance = 0;

    public void UpdateCamera(bool ignoreTimedeltaTime = false)
    {

        // With ignoreTimedeltaTime true the method snaps: the rig takes the target's angles plus
        // offset and the anchor goes straight to its offset, skipping the drift steps.
        if (!target) return;
        //跟随类型
        if (nowFollowData.motionType == CameraMotionType.Follow)
        {
            //X轴经盘方位角
            if (nowFollowData.rotationVec3Damping.x != 0)
            {
                wantAngle.x = Mathf.LerpAngle(wantAngle.x, target.eulerAngles.x + nowFollowData.angleOffset.x, nowFollowData.rotationVec3Damping.x * Time.deltaTime);
            }
            else
            {
                wantAngle.x = Mathf.LerpAngle(wantAngle.x, nowFollowData.angleOffset.x, 3 * Time.deltaTime);
            }
            //y轴经度方位角
            if (nowFollowData.rotationVec3Damping.y != 0)
            {
                wantAngle.y = Mathf.LerpAngle(wantAngle.y, target.eulerAngles.y + nowFollowData.angleOffset.y, nowFollowData.rotationVec3Damping.y * Time.deltaTime);
            }
            else
            {
                wantAngle.y = Mathf.LerpAngle(wantAngle.y, nowFollowData.angleOffset.y, 3 * Time.deltaTime);
            }
            //z轴倾斜度方位角
            if (nowFollowData.rotationVec3Damping.z != 0)
            {
                wantAngle.z = Mathf.LerpAngle(wantAngle.z, target.eulerAngles.z + nowFollowData.angleOffset.z, nowFollowData.rotationVec3Damping.z * Time.deltaTime);
            }
            else
            {
                wantAngle.z = Mathf.LerpAngle(wantAngle.z, nowFollowData.angleOffset.z, 3 * Time.deltaTime);
            }
        }
        //跳跃效果
        if (nowFollowData.useJumpRoateEffect == true)
        {
            // Tilt follows the target's vertical speed, clamped: jumpRotateValue 2 at 5 units per
            // second upward gives 10, held to 8 when jumpMaxAngle is 8.
            jumpangleOffset = Mathf.Lerp(jumpangleOffset, Mathf.Clamp(nowFollowData.jumpRotateValue * targetSpeed.y, nowFollowData.jumpMinAngle, nowFollowData.jumpMaxAngle), 5 * Time.deltaTime);
        }
        else
        {
            jumpangleOffset = Mathf.Lerp(jumpangleOffset, 0, 5 * Time.deltaTime);
        }

        //AxleSingleLerpMode
        if (nowFollowData.motionType == CameraMotionType.AxleSingleLerpMode)
        {
            // This mode eases the whole rotation toward the target's rotation with the offset
            // applied in its frame, using one damping rate.
            wantAngle = Quaternion.Lerp(Quaternion.Euler(wantAngle),
                                        Quaternion.Euler(target.eulerAngles) * Quaternion.Euler(nowFollowData.angleOffset),
                                        nowFollowData.singleRotationDamping * Time.deltaTime).eulerAngles;
        }

        //计算最终摄像机和跟随目标的距离插値
        wantPosition = Vector3.Lerp(wantPosition, new Vector3(0, 0, -nowFollowData.distance) + nowFollowData.positionOffset, nowFollowData.distanceDamping * Time.deltaTime);
        //从子物体身上获取摄像机的注视点
        if (AnchorPoint)
        {
            if (ignoreTimedeltaTime)
                AnchorPoint.localPosition = new Vector3(0, 0, -nowFollowData.distance) + nowFollowData.positionOffset;
            else
                AnchorPoint.localPosition = wantPosition;
        }
        else
        {
            AnchorPoint = transform.FindChild("AnchorPoint");
        }
        //LineRotate
        if (nowFollowData.useLineRotate && !ignoreTimedeltaTime)
        {
            // These drifts change only the live copy and are skipped in snap passes, so repeated
            // snaps add no drift.
            nowFollowData.angleOffset.x += nowFollowData.rotateSpeed.x * Time.deltaTime;
            nowFollowData.angleOffset.y += nowFollowData.rotateSpeed.y * Time.deltaTime;
            nowFollowData.angleOffset.z += nowFollowData.rotateSpeed.z * Time.deltaTime;
        }

        //LineMove
        if (nowFollowData.useLineMove && !ignoreTimedeltaTime)
        {
            nowFollowData.positionOffset.x += nowFollowData.lineMoveSpeed.x * Time.deltaTime;
            nowFollowData.positionOffset.y += nowFollowData.lineMoveSpeed.y * Time.deltaTime;
            nowFollowData.positionOffset.z += nowFollowData.lineMoveSpeed.z * Time.deltaTime;
        }
        //最后赋值
        if (ignoreTimedeltaTime)
        {
            transform.rotation = Quaternion.Euler(target.eulerAngles + nowFollowData.angleOffset);
            transform.position = target.position;
        }
        else
        { 
            // Jump tilt is added as extra pitch only here, not in snap mode.
            transform.rotation = Quaternion.Euler(wantAngle + new Vector3(jumpangleOffset,0,0));
            //自身坐标计算
            FixPosition(target.position);
        }
        //碰撞检测
        if (nowFollowData.isDetectWall)
        {
            RaycastHit hit;
            // The probe always spans the full preset length from oldDistance, not the shortened
            // distance, so it can tell when the wall has cleared; cullLayer is the layer mask.
            if (Physics.Linecast(transform.position, transform.TransformPoint(new Vector3(0, 0, -oldDistance) + nowFollowData.positionOffset), out hit, nowFollowData.cullLayer))
            {
                // A wall between rig and the anchor's place at preset distance pulls the camera in
                // to the hit distance; with no hit it goes back to the preset distance.
                nowFollowData.distance = Vector3.Distance(transform.position, hit.point);
            }
            else
            {
                nowFollowData.distance = oldDistance;
            }
        }
    }

    /// <summary>
    /// With damping on, the rig's offset in the target's local axes decays toward zero per axis,
    /// and a zero-damping axis snaps: z damping 2 at 0.02 seconds per frame moves a local z of -1
    /// to -0.96. Otherwise the rig goes straight to position.
    /// </summary>
    void FixPosition(Vector3 position)
    {
        if (nowFollowData.usePositionDamping)
        {
            Vector3 objlocalPosition = target.InverseTransformPoint(transform.position);

            //计算最终位置插値
            if (nowFollowData.positionDamping.x == 0)
            {
                objlocalPosition.x = 0;
            }
            else
            {
                objlocalPosition.x = Mathf.Lerp(objlocalPosition.x, 0, nowFollowData.positionDamping.x * Time.deltaTime);
            }
            //计算跳跃时宽阔视野
            if (nowFollowData.positionDamping.y == 0)
            {
                objlocalPosition.y = 0;
            }
            else
            {
                objlocalPosition.y = Mathf.Lerp(objlocalPosition.y, 0, nowFollowData.positionDamping.y * Time.deltaTime);
            }
            //计算加速时拉近视野
            if (nowFollowData.positionDamping.z == 0)
            {
                objlocalPosition.z = 0;
            }
            else
            {
                objlocalPosition.z = Mathf.Lerp(objlocalPosition.z, 0, nowFollowData.positionDamping.z * Time.deltaTime);
            }

            transform.position = target.TransformPoint(objlocalPosition);
        }
        else
        {
            transform.position = position;
        }
    }


    void LateUpdate()
    {
        if (updateType == SmoothFollowUpdateType.LateUpdate)
        {
            UpdateCamera();
        }
    }

    /// <summary>
    /// UpdateCamera in this mode runs before the new velocity is measured, so it uses the previous
    /// frame's targetSpeed.
    /// </summary>
    void Update()
    {
        if (updateType == SmoothFollowUpdateType.Update)
        {
            UpdateCamera();
        }
        //Velocity
        if (!target) return;
        // oldSpeed holds last frame's target position; a zero deltaTime, as when time is paused,
        // skips the division and keeps the old speed.
        if (Time.deltaTime != 0)
            targetSpeed = (target.position - oldSpeed) / Time.deltaTime;
        oldSpeed = target.position;
    }

    void FixedUpdate()
    {
        if (updateType == SmoothFollowUpdateType.FixedUpdate)
        {
            UpdateCamera();
        }
    }

    public delegate void SmoothFollowEvent(Transform starget, SmoothFollowData nowsfdata);
}

//更新方式.
public enum SmoothFollowUpdateType
{
    /// <summary>
    /// Picks which Unity loop callback runs UpdateCamera; the other two skip it.
    /// </summary>
    Update,
    LateUpdate,
    FixedUpdate,
}
