/*
 * Holds one named follow-camera preset as plain serializable fields, plus Copy for a duplicate;
 * CameraMotionType picks Follow, the default, or AxleSingleLerpMode.
 */
using UnityEngine;

/// <summary>
/// One named preset of the follow camera.
/// </summary>
[System.Serializable]
public class SmoothFollowData
{
    public string name;
    public CameraMotionType motionType = CameraMotionType.Follow;

    public float distance;
    public float distanceDamping;
    public Vector3 angleOffset;
    public Vector3 positionOffset;
    public Vector3 rotationVec3Damping;
    public float singleRotationDamping;

    public bool usePositionDamping;
    public Vector3 positionDamping;

    public bool useJumpRoateEffect;
    public float jumpRotateValue;
    public float jumpMinAngle;
    public float jumpMaxAngle;

    public bool useLineRotate;
    public Vector3 rotateSpeed;

    public bool useLineMove;
    public Vector3 lineMoveSpeed;

    public bool isDetectWall;
    public LayerMask cullLayer;

    public bool useShake;

    /// <summary>
    /// MemberwiseClone is shallow, but every field is a value type or a string, so the copy shares
    /// nothing that can be changed in place.
    /// </summary>
    public SmoothFollowData Copy()
    {
        return (SmoothFollowData)MemberwiseClone();
    }
}

public enum CameraMotionType
{
    Follow,
    AxleSingleLerpMode,
}
