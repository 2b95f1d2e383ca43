// The scene that the example and the tests build, as the Unity editor would: GameObjects,
// components, and fields set as the Inspector sets them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// 0.02 s is 50 frames a second. Run rounds seconds / FrameTime, so Run(0.5f) is 25 frames and
    /// anything under 0.01 s runs none.
    /// </summary>
    public const float FrameTime = 0.02f;

    /// <summary>
    /// The position given is a world position, even under a parent.
    /// </summary>
    public static GameObject Make(string name, Vector3 position = default, Transform parent = null)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        gameObject.transform.position = position;
        return gameObject;
    }

    /// <summary>
    /// AddComponent runs Awake inside this call, so Awake sees only default fields; fields the
    /// caller sets afterwards are in place by Start, on the next frame.
    /// </summary>
    public static T Add<T>(string name, Vector3 position = default, Transform parent = null) where T : Component, new() =>
        Make(name, position, parent).AddComponent<T>();

    // Frames at 50 a second.
    public static void Run(float seconds)
    {
        // Run(2.5f) gives 125 frames and Run(FrameTime) exactly one.
        for (int i = 0; i < System.Math.Round(seconds / FrameTime); i++) EngineLoop.Frame(FrameTime);
    }

    // A traffic car at start, its route points each leading to the next.
    public static AICar TrafficCar(Vector3 start, params Vector3[] route)
    {
        var car = Add<AICar>("AICar", start);
        car.gameObject.AddComponent<Rigidbody>();
        RoadPoint next = null;
        // Built back to front so that each point's next already exists. For two points, Point1 is
        // made with next null, then Point0 with next Point1, and the car starts at Point0. An
        // empty route leaves car.point null.
        for (int i = route.Length - 1; i >= 0; i--)
        {
            var point = Add<RoadPoint>("Point" + i, route[i]);
            point.next = next;
            next = point;
        }
        car.point = next;
        return car;
    }

    // The bus, under BusRoot beside RoadInfoPositon/GetOffPath; walks go in by Door to Seat.
    public static BusRoadInfo Bus()
    {
        Transform root = Make("BusRoot").transform;
        GameObject bus = Make("Bus", default, root);
        bus.AddComponent<Rigidbody>();
        var info = bus.AddComponent<BusRoadInfo>();
        // Door at (1.5, 0, 2), then Seat at the bus's origin, in that order.
        info.list = new[] { Make("Door", new Vector3(1.5f, 0, 2), bus.transform).transform, Make("Seat", default, bus.transform).transform };
        // GetOffPath sits under RoadInfoPositon, a sibling of Bus under BusRoot, not inside the
        // bus. Its children are made as Outside, then Step.
        Transform exit = Make("GetOffPath", default, Make("RoadInfoPositon", default, root).transform).transform;
        Make("Outside", new Vector3(4, 0, 2), exit);
        Make("Step", new Vector3(1.5f, 0, 2), exit);
        var lights = bus.AddComponent<CarLightsCtrl>();
        // One object in each light array; Program reads element 0.
        lights.rightLight = new[] { Make("RightLight", default, bus.transform) };
        lights.leftLight = new[] { Make("LeftLight", default, bus.transform) };
        lights.breakLight = new[] { Make("BrakeLight", default, bus.transform) };
        return info;
    }

    public static List<DancePeople> People(Transform parent, params Vector3[] positions)
    {
        var people = new List<DancePeople>();
        // Named Person0, Person1 and so on, in the order of the positions.
        for (int i = 0; i < positions.Length; i++) people.Add(Add<DancePeople>("Person" + i, positions[i], parent));
        return people;
    }

    // A bus stop: its trigger carries the mission with the waiting passengers.
    public static BusParkMission BusStop(Vector3 position, int waiting)
    {
        GameObject stop = Make("BusStop", position);
        // The trigger shares the stop's spot, but the waiting people are children of BusStop, not
        // of the trigger.
        var mission = Add<BusParkMission>("Trigger", position, stop.transform);
        var places = new Vector3[waiting];
        // People line up along z at offsets i - 2: six people at (8, 0, 0) stand from z = -2 to z
        // = 3.
        for (int i = 0; i < waiting; i++) places[i] = position + new Vector3(0, 0, i - 2);
        mission.list = People(stop.transform, places);
        return mission;
    }

    public static GameObject UiPiece(string name, bool shown)
    {
        // UITween registers in Awake, before SetActive, so a piece that starts hidden can still be
        // shown by name.
        GameObject piece = Add<UITween>(name).gameObject;
        piece.SetActive(shown);
        return piece;
    }

    public static SchoolOverBusNode School(Vector3 position, params Vector3[] pupils)
    {
        var school = Add<SchoolOverBusNode>("School", position);
        // The pupils become children of the school; peoplePositions is left null.
        school.getInList = People(school.transform, pupils);
        return school;
    }

    // A get-off stop whose people stand at the given spots once off the bus.
    public static GetOffBusNode Station(Vector3 position, List<DancePeople> gettingOff, params Vector3[] spots)
    {
        var station = Add<GetOffBusNode>("Station", position);
        // The spots are PeoplePositions' children, which is where RandomGetOffPosition picks from.
        station.peoplePositions = Add<PeoplePositions>("PeoplePositions", position, station.transform);
        for (int i = 0; i < spots.Length; i++) Make("Spot" + i, spots[i], station.peoplePositions.transform);
        station.getOutList = new List<DancePeople>(gettingOff);
        return station;
    }

    // The follow camera rig with its AnchorPoint and Camera, starting on "Back".
    public static SmoothFollow CameraRig(Transform target)
    {
        var rig = Add<SmoothFollow>("CameraRig", target.position);
        // AnchorPoint is the rig's child and Camera is AnchorPoint's first child, which Program
        // reads as the lens.
        Add<Camera>("Camera", default, Make("AnchorPoint", default, rig.transform).transform);
        rig.target = target;
        // Back is the only preset with wall detection (cullLayer 1 << 8, matching a layer-8 wall)
        // and with shake.
        rig.cameraList.Add(new SmoothFollowData
        {
            name = "Back", distance = 8, distanceDamping = 4, angleOffset = new Vector3(15, 0, 0), positionOffset = new Vector3(0, 2, 0),
            rotationVec3Damping = new Vector3(3, 3, 0), useJumpRoateEffect = true, jumpRotateValue = 2, jumpMinAngle = -10, jumpMaxAngle = 10,
            isDetectWall = true, cullLayer = 1 << 8, useShake = true,
        });
        // Top leaves useShake and isDetectWall false.
        rig.cameraList.Add(new SmoothFollowData
        {
            name = "Top", motionType = CameraMotionType.AxleSingleLerpMode, distance = 20, distanceDamping = 2, angleOffset = new Vector3(80, 0, 0),
            singleRotationDamping = 2, useLineRotate = true, rotateSpeed = new Vector3(0, 10, 0),
        });
        // A copy, so changes to nowFollowData leave cameraList[0] untouched.
        rig.nowFollowData = rig.cameraList[0].Copy();
        return rig;
    }

    public static BuyCashButton CoinPack(string key, int addCoin, bool removeAd)
    {
        var button = Add<BuyCashButton>("CoinPack");
        button.key = key;
        button.AddCoin = addCoin;
        button.removeAd = removeAd;
        button.coinText = Add<Text>("CoinText", default, button.transform);
        button.priceText = Add<Text>("PriceText", default, button.transform);
        return button;
    }
}

// The part of the game that hears the stop's "BusPeopleGoInOver".
public class GameFlow : MonoBehaviour
{
    /// <summary>
    /// One more for each BusPeopleGoInOver post it receives.
    /// </summary>
    public int boardingsDone;

    void Awake()
    {
        // Runs inside AddComponent, before anything can post.
        NotificationCenter.DefaultCenter.AddObserver(this, "BusPeopleGoInOver");
    }

    /// <summary>
    /// The notification arrives as the single argument that the NotificationCenter stub passes
    /// through SendMessage.
    /// </summary>
    void BusPeopleGoInOver(NotificationCenter.Notification note)
    {
        boardingsDone += 1;
    }
}
