/*
 * Exercises the bus game's scene objects under xUnit, with parallel runs turned off because the
 * tests share one engine loop, the console writer and the billing singleton's paid flag.
 * SceneTest's constructor resets the scene, the screen width and the input axes and buttons the
 * tests read, so each test starts from the same state. Its helpers count logged text, compare
 * positions within a centimetre and make a single purchase succeed. JobTests drive each feature
 * end to end through Scene builders and Scene.Run, which advances simulated time. RuleTests pin
 * the edge cases: clamped delays, random removal counts, pitch limits, speed thresholds and preset
 * copies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on an empty scene with no input held.
public abstract class SceneTest
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this reset runs before each one, and a test
    /// that failed mid-way cannot leave a held axis for the next.
    /// </summary>
    protected SceneTest()
    {
        EngineLoop.Clear();
        // Touch camera speed depends on the width a controller starts with
        // (TouchCameraPitchLimitsAndScreenWidth expects double speed at 640), so a fixed 1280
        // keeps the expected angles stable.
        Screen.width = 1280;
        ETCInput.SetAxis("TX", 0);
        ETCInput.SetAxis("TY", 0);
        CrossPlatformInputManager.SetAxis("Horizontal", 0);
        CrossPlatformInputManager.SetAxis("Vertical", 0);
        // Jump drives the brake lights in BusLightsAndReversingBeep, so it is released here.
        CrossPlatformInputManager.SetButtonUp("Jump");
    }

    // How often the text is logged while act runs.
    internal static int Logged(string text, Action act)
    {
        // n matches split the text into n + 1 pieces: "a Shake b Shake" gives three pieces and a
        // count of 2. Only what reaches Console.Out while act runs is seen.
        var log = new StringWriter();
        TextWriter before = Console.Out;
        Console.SetOut(log);
        // finally restores the earlier writer even when act throws, so a failing assertion inside
        // act does not capture all later output.
        try { act(); }
        finally { Console.SetOut(before); }
        return log.ToString().Split(text).Length - 1;
    }

    /// <summary>
    /// A tolerance of 0.01 absorbs float drift from stepped simulation but still fails on any real
    /// misplacement.
    /// </summary>
    internal static void AssertAt(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"{actual} is not {expected}");

    // The billing stand-in answers paid only for this call.
    internal static void BuyPaid(BuyCashButton pack)
    {
        // The flag sits on a static instance, so it is cleared in finally; left set, every later
        // ClickBuy in the run would be paid.
        ZallalinSDK.Instance().purchasePaid = true;
        try { pack.ClickBuy(); }
        finally { ZallalinSDK.Instance().purchasePaid = false; }
    }
}

// One test per job, on the scene that the example builds.
public class JobTests : SceneTest
{
    [Fact]
    public void AICarFollowsItsWaypoints()
    {
        // By 1.8 s the current target should be the point named Point1. Over the next 0.2 s the
        // yaw should grow by 20 degrees, which is about 100 degrees a second.
        AICar car = Scene.TrafficCar(Vector3.zero, new Vector3(0, 0, 20), new Vector3(20, 0, 20));
        Scene.Run(1.8f);
        Assert.Equal("Point1", car.point.name);
        float yaw = car.transform.eulerAngles.y;
        Scene.Run(0.2f);
        Assert.Equal(yaw + 20, car.transform.eulerAngles.y, 1);
        Scene.Run(5);
        // Past the last point the target is null, and for the next second the car should hold its
        // heading at a speed of 10.
        Assert.Null(car.point);
        yaw = car.transform.eulerAngles.y;
        Scene.Run(1);
        Assert.Equal(yaw, car.transform.eulerAngles.y, 3);
        Assert.Equal(10, car.GetComponent<Rigidbody>().velocity.magnitude, 3);
    }

    [Fact]
    public void PassengersBoardAtABusStop()
    {
        // GameFlow is added so finished boardings are counted; the last assertion expects exactly
        // one.
        var flow = Scene.Add<GameFlow>("GameFlow");
        BusRoadInfo bus = Scene.Bus();
        BusParkMission stop = Scene.BusStop(new Vector3(8, 0, 0), 6);
        GameObject door = Scene.UiPiece("OpenBusDoor", false), door2 = Scene.UiPiece("OpenBusDoor2", true);
        // After one frame the stop has already removed three or four of its six people (see
        // BusParkMissionStartRemovesThreeOrFour), so the copy holds only the ones left to board.
        Scene.Run(Scene.FrameTime);
        var waiting = stop.list.ToList();
        // ParkOK shows the first door piece at once. The first person is acting by 1 s, and the
        // second only by 2.1 s.
        stop.SendMessage("ParkOK", bus.gameObject);
        Assert.True(door.activeSelf);
        Scene.Run(1);
        Assert.True(waiting[0].InActionState());
        Assert.False(waiting[1].InActionState());
        Scene.Run(1.1f);
        Assert.True(waiting[1].InActionState());
        // After 12 more seconds every person is hidden and the stop is destroyed. A destroyed
        // Unity object compares false, so Assert.False(stop) checks that.
        Scene.Run(12);
        Assert.All(waiting, p => Assert.False(p.gameObject.activeSelf));
        Assert.False(stop);
        Assert.False(door2.activeSelf);
        Assert.Equal(1, flow.boardingsDone);
    }

    [Fact]
    public void SchoolStopBoardingSchedule()
    {
        BusRoadInfo bus = Scene.Bus();
        SchoolOverBusNode school = Scene.School(new Vector3(0, 0, 10), new Vector3(3, 0, 6), new Vector3(1.5f, 0, 5), new Vector3(1.5f, 0, 8));
        var pupils = school.getInList.ToList();
        // Pupils are hidden first, so the assertion that pupil 0 is active checks that StartWalk
        // shows them again.
        pupils.ForEach(p => p.gameObject.SetActive(false));
        bus.StartWalk(school);
        // Rows should come in ascending x, and the school's first three children are reordered to
        // match: pupil 1, then 0, then 2.
        Assert.Equal(new[] { new Vector3(2.75f, 0.01f, 2.76f), new Vector3(3.38f, 0.01f, 3.39f), new Vector3(4.25f, 0.01f, 4.26f) }, bus.timeList);
        Assert.Equal(new[] { pupils[1], pupils[0], pupils[2] }, Enumerable.Range(0, 3).Select(i => school.transform.GetChild(i).GetComponent<DancePeople>()));
        Assert.True(pupils[0].gameObject.activeSelf);
        Assert.Equal(pupils, bus.currentPeoplelist);
        Assert.Equal(3, school.peopleIndex);
        Scene.Run(5);
        Assert.All(pupils, p => Assert.True(p.InBusSpace() && !p.gameObject.activeSelf));
    }

    [Fact]
    public void GetOffStopSchedule()
    {
        BusRoadInfo bus = Scene.Bus();
        EngineLoop.RunContextMenu(bus, "GetOffPoint");
        Assert.Equal(new[] { "Step", "Outside" }, bus.getOffPathList.Select(t => t.name));
        var riders = Scene.People(bus.transform, Vector3.zero, Vector3.zero);
        // Riders are marked aboard and scaled to zero. After StartWalk the first rider is full
        // size, no longer aboard and at (1.5, 0, 2).
        riders.ForEach(p => { p.isGetOn = true; p.transform.localScale = Vector3.zero; });
        bus.currentPeoplelist.AddRange(riders);
        // The station is given only the first rider, yet after StartWalk getOutList should hold
        // both riders, with peopleIndex at 1.
        GetOffBusNode station = Scene.Station(Vector3.zero, riders.Take(1).ToList(), new Vector3(4, 0, -1.5f));
        bus.StartWalk(station);
        AssertAt(new Vector3(1.5f, 0, 2), riders[0].transform.position);
        Assert.True(riders[0].transform.localScale.x == 1 && !riders[0].isGetOn);
        Assert.Equal(riders, station.getOutList);
        Assert.Equal(1, station.peopleIndex);
        Scene.Run(4);
        AssertAt(new Vector3(4, 0, -1.5f), riders[0].transform.position);
    }

    [Fact]
    public void SkipTheWalk()
    {
        BusRoadInfo bus = Scene.Bus();
        SchoolOverBusNode school = Scene.School(Vector3.zero, new Vector3(1.5f, 0, 8), new Vector3(1.5f, 0, 9));
        bus.StartWalk(school);
        Scene.Run(1);
        // Skipping 1 s into boarding should end every pupil's action at once, leaving each one in
        // the bus space and hidden.
        bus.SkipWalk();
        Assert.All(school.getInList, p => Assert.True(!p.InActionState() && p.InBusSpace() && !p.gameObject.activeSelf));
        AssertAt(Vector3.zero, school.getInList[0].transform.position);
    }

    [Fact]
    public void CountRidersInTheBus()
    {
        BusRoadInfo bus = Scene.Bus();
        var riders = Scene.People(bus.transform, Vector3.zero, Vector3.zero, Vector3.zero);
        // Only the two riders flagged isGetOn should be counted.
        riders[0].isGetOn = riders[1].isGetOn = true;
        bus.currentPeoplelist.AddRange(riders);
        Assert.Equal(2, bus.PassagerNumber());
        UnityEngine.Object.Destroy(riders[0].gameObject);
        // Unity carries out Destroy at the end of the frame, so one frame must run before the
        // count drops to 1.
        Scene.Run(Scene.FrameTime);
        Assert.Equal(1, bus.PassagerNumber());
    }

    [Fact]
    public void BuyACoinPack()
    {
        var main = Scene.Add<Main>("Main");
        BuyCashButton pack = Scene.CoinPack("pack_0.99", 500, false);
        pack.ClickBuy();
        Assert.Equal(0, main.GetUserData().money);
        BuyPaid(pack);
        Assert.Equal(500, main.GetUserData().money);
    }

    [Fact]
    public void CoinPackLabel()
    {
        BuyCashButton pack = Scene.CoinPack("coinpack_large_0.99", 1234567, false);
        // 1234567 becomes 1,234,567 with thousands separators, and the key's 0.99 becomes $0.99. A
        // key with no underscore is shown as it is (see BuyCashButtonAdsAndKeysWithoutUnderscore).
        EngineLoop.RunContextMenu(pack, "FreshInfo");
        Assert.Equal("1,234,567", pack.coinText.text);
        Assert.Equal("$0.99", pack.priceText.text);
    }

    [Fact]
    public void TouchOrbitCamera()
    {
        var touch = Scene.Add<CameraTouchCtrl>("TouchCamera");
        // Holding TX 10 and TY -10 for 1 s should move the angle from (30, 0) to (35, 2): pitch
        // gains 0.5 degrees for each unit of TY a second, with the opposite sign, and yaw gains
        // 0.2 for each unit of TX. The transform only eases toward that, so its pitch lies between
        // 33 and 34.9.
        touch.angle = new Vector3(30, 0, 0);
        ETCInput.SetAxis("TX", 10);
        ETCInput.SetAxis("TY", -10);
        Scene.Run(1);
        Assert.Equal(35, touch.angle.x, 1);
        Assert.Equal(2, touch.angle.y, 1);
        Assert.InRange(touch.transform.eulerAngles.x, 33, 34.9f);
        ETCInput.SetAxis("TX", 0);
        ETCInput.SetAxis("TY", 0);
        // The notification is sent with no sender; within one frame the pitch is back at 30 and
        // the yaw just under 360, which is 0.
        NotificationCenter.DefaultCenter.PostNotification(null, "ResetCamera");
        Scene.Run(Scene.FrameTime);
        Assert.Equal(30, touch.transform.eulerAngles.x, 1);
        Assert.InRange(touch.transform.eulerAngles.y, 359.9f, 360);
    }

    [Fact]
    public void BusLightsAndReversingBeep()
    {
        BusRoadInfo bus = Scene.Bus();
        var lights = bus.GetComponent<CarLightsCtrl>();
        // Backing at 3 m/s with Vertical -1, steering right and Jump held for 2.5 s should give
        // three beeps, the right light and the brake light.
        bus.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, -3);
        CrossPlatformInputManager.SetAxis("Horizontal", 1);
        CrossPlatformInputManager.SetAxis("Vertical", -1);
        CrossPlatformInputManager.SetButtonDown("Jump");
        int beeps = Logged("CarBackSound", () => Scene.Run(2.5f));
        Assert.True(lights.rightLight[0].activeSelf && !lights.leftLight[0].activeSelf && lights.breakLight[0].activeSelf);
        Assert.Equal(3, beeps);
        CrossPlatformInputManager.SetAxis("Horizontal", -1);
        CrossPlatformInputManager.SetAxis("Vertical", 1);
        CrossPlatformInputManager.SetButtonUp("Jump");
        // Forward throttle, left steering and Jump released should switch to the left light, put
        // the brake light out and give no beeps.
        beeps = Logged("CarBackSound", () => Scene.Run(2));
        Assert.True(!lights.rightLight[0].activeSelf && lights.leftLight[0].activeSelf && !lights.breakLight[0].activeSelf);
        Assert.Equal(0, beeps);
    }

    [Fact]
    public void FollowCameraPresets()
    {
        BusRoadInfo bus = Scene.Bus();
        GameObject other = Scene.Make("Other", new Vector3(0, 0, 50));
        SmoothFollow rig = Scene.CameraRig(bus.transform);
        Transform anchor = rig.transform.FindChild("AnchorPoint");
        var changes = new List<string>();
        rig.OnChangeCamera += (target, data) => changes.Add(data.name + "@" + target.name);
        rig.OnChangeTarget += (target, data) => changes.Add("target " + target.name);
        Scene.Run(Scene.FrameTime);
        // After the first frame the Back preset is active, with the anchor at (0, 2, -8) and a
        // pitch of 15.
        AssertAt(new Vector3(0, 2, -8), anchor.localPosition);
        Assert.Equal(15, rig.transform.eulerAngles.x, 2);
        rig.ChangeCameraByName("Top");
        Scene.Run(Scene.FrameTime);
        Assert.InRange(anchor.localPosition.z, -8.5f, -8.1f);
        SmoothFollowData live = rig.nowFollowData;
        // An unknown name keeps the same live data object and records no event.
        rig.ChangeCameraByName("Nowhere");
        Assert.Same(live, rig.nowFollowData);
        // ChangeTargetAtNext only queues the target. The next preset change applies it, and with
        // false that change also puts the anchor at Back's offset at once.
        rig.ChangeTargetAtNext(other.transform);
        Assert.Same(bus.transform, rig.target);
        rig.ChangeCameraByName("Back", false);
        Assert.Same(other.transform, rig.target);
        AssertAt(new Vector3(0, 2, -8), anchor.localPosition);
        rig.ChangeTargetNow(bus.transform);
        rig.FreashCameraData("Top", live);
        Assert.Same(live, rig.ReturnCamera("Top"));
        // Each preset change records name@target, and ChangeTargetNow records a target event. The
        // queued switch adds no target event, and FreashCameraData adds neither kind.
        Assert.Equal(new[] { "Back@Bus", "Top@Bus", "Back@Other", "target Bus" }, changes);
    }

    [Fact]
    public void FollowCameraEachFrame()
    {
        BusRoadInfo bus = Scene.Bus();
        SmoothFollow rig = Scene.CameraRig(bus.transform);
        SmoothFollowData back = rig.nowFollowData;
        // These flags are set on the live Back object, so they apply from the next step.
        back.useLineRotate = back.useLineMove = back.usePositionDamping = true;
        back.rotateSpeed = new Vector3(0, 10, 0);
        back.lineMoveSpeed = new Vector3(1, 0, 0);
        back.positionDamping = new Vector3(0, 0, 5);
        rig.updateType = SmoothFollowUpdateType.FixedUpdate;
        Scene.Run(Scene.FrameTime);
        bus.GetComponent<Rigidbody>().velocity = new Vector3(0, 1, 5);
        Scene.Run(2);
        // Offsets grow linearly: 10 degrees a second for 2 s gives a yaw offset of 20, and 1 a
        // second gives an x offset of 2.
        Assert.Equal(20, rig.nowFollowData.angleOffset.y, 0);
        Assert.Equal(2, rig.nowFollowData.positionOffset.x, 0);
        Assert.Equal(17, rig.transform.eulerAngles.x, 0);
        Assert.InRange(rig.transform.eulerAngles.y, 10, 20);
        Assert.InRange(bus.transform.position.z - rig.transform.position.z, 0.5f, 1.5f);
        Assert.InRange(rig.transform.FindChild("AnchorPoint").localPosition.x, 1, 2);
        Vector3 rest = rig.transform.position;
        // With no target the rig should stay where it is.
        rig.target = null;
        Scene.Run(1);
        AssertAt(rest, rig.transform.position);
    }

    [Fact]
    public void ChangeCameraUnderAFade()
    {
        SmoothFollow rig = Scene.CameraRig(Scene.Bus().transform);
        var listener = rig.gameObject.AddComponent<FadeListener>();
        Scene.Run(Scene.FrameTime);
        // The numbers fit 0.5 s fades around a 0.3 s hold. At 0.3 s the alpha is 0.3 / 0.5 = 0.6,
        // full alpha comes by 0.6 s, the fade-out reaches 0.6 again at 1.0 s, and the effect is
        // destroyed by 1.4 s.
        rig.ChangeCameraByNameWithFade("Top", 0.5f, 0.3f);
        Scene.Run(0.3f);
        FadeEffect fade = GameObject.FindObjectOfType<FadeEffect>();
        Assert.Equal(0.6, fade.alpha, 2);
        Assert.Equal("Back", rig.nowFollowData.name);
        Assert.Equal(0, listener.heard);
        Scene.Run(0.3f);
        Assert.Equal(1, fade.alpha);
        // The preset switches to Top, and FadeChange is heard once, only at full alpha.
        Assert.Equal(1, listener.heard);
        Assert.Equal("Top", rig.nowFollowData.name);
        Scene.Run(0.4f);
        Assert.Equal(0.6, fade.alpha, 2);
        Scene.Run(0.4f);
        Assert.False(fade);
    }

    /// <summary>
    /// Receives FadeChange by method name, the way Unity delivers messages, so the method needs no
    /// public access.
    /// </summary>
    class FadeListener : MonoBehaviour
    {
        public int heard;

        void FadeChange() => heard++;
    }

    [Fact]
    public void CameraShake()
    {
        SmoothFollow rig = Scene.CameraRig(Scene.Bus().transform);
        Transform lens = rig.transform.FindChild("AnchorPoint").GetChild(0);
        Scene.Run(Scene.FrameTime);
        // A second ShakeCamera during a running shake logs nothing more. The lens offset stays
        // within 0.5 and is back at zero after 1.1 s in all.
        Assert.Equal(1, Logged("Shake", () => { rig.ShakeCamera(1, 0.5f); rig.ShakeCamera(1, 0.5f); Scene.Run(0.5f); }));
        Assert.InRange(lens.localPosition.magnitude, 0.0001f, 0.5001f);
        Scene.Run(0.6f);
        Assert.Equal(Vector3.zero, lens.localPosition);
        rig.ChangeCameraByName("Top", false);
        // Under Top a shake logs nothing and leaves the lens still.
        Assert.Equal(0, Logged("Shake", () => { rig.ShakeCamera(1, 0.5f); Scene.Run(0.5f); }));
        Assert.Equal(Vector3.zero, lens.localPosition);
    }
}

// The rules and branches that the jobs rest on.
public class RuleTests : SceneTest
{
    [Fact]
    public void DelaysAreClampedAndWalksOrdered()
    {
        BusRoadInfo bus = Scene.Bus();
        // Boarding, 6 m at 3 and 2 m/s: shortest first; 2 + 0.01 - 3 + 0.5 is raised to 0.01.
        SchoolOverBusNode school = Scene.School(Vector3.zero, new Vector3(1.5f, 0, 5.5f), new Vector3(1.5f, 0, 5.5f));
        school.getInList[1].speed = 3;
        bus.StartWalk(school);
        Assert.Equal(new[] { 2f, 3f }, bus.timeList.Select(row => row.x));
        Assert.Equal(0.01f, school.getInList[0].delayTime);
        // Getting off, 6 m in 2, 3 and 4 s: longest first; 4 + 0.01 - 3 + 0.5 is capped at 0.01 + 1.
        EngineLoop.RunContextMenu(bus, "GetOffPoint");
        var riders = Scene.People(bus.transform, Vector3.zero, Vector3.zero, Vector3.zero);
        riders[0].speed = 3;
        riders[2].speed = 1.5f;
        bus.StartWalk(Scene.Station(Vector3.zero, riders, new Vector3(4, 0, -1.5f)));
        Assert.Equal(new[] { 4f, 3f, 2f }, bus.timeList.Select(row => row.x));
        // These delays make every rider arrive together: 4 + 0.01, 3 + 1.01 and 2 + 2.01 are all
        // 4.01 s.
        Assert.Equal(0.01, riders[2].delayTime, 4);
        Assert.Equal(1.01, riders[1].delayTime, 4);
        Assert.Equal(2.01, riders[0].delayTime, 4);
    }

    [Fact]
    public void BusParkMissionStartRemovesThreeOrFour()
    {
        var removed = new HashSet<int>();
        for (int i = 0; i < 40; i++)
        {
            // The constructor runs only once per test, so each of the 40 rounds clears the scene
            // itself.
            EngineLoop.Clear();
            BusParkMission stop = Scene.BusStop(Vector3.zero, 6);
            var waiting = stop.list.ToList();
            Scene.Run(Scene.FrameTime);
            removed.Add(6 - stop.list.Count);
            // Removal is random, but the people left keep their original order; over 40 rounds the
            // counts seen must be exactly 3 and 4.
            Assert.Equal(stop.list, waiting.Where(p => p));
        }
        Assert.Equal(new HashSet<int> { 3, 4 }, removed);
    }

    [Fact]
    public void SkipWalkWhileWaitingEndsTheWalkForGood()
    {
        BusRoadInfo bus = Scene.Bus();
        EngineLoop.RunContextMenu(bus, "GetOffPoint");
        DancePeople rider = Scene.People(bus.transform, Vector3.zero)[0];
        bus.currentPeoplelist.Add(rider);
        // The rider gets a positive delay, so the skip below happens while the rider is still
        // waiting.
        bus.StartWalk(Scene.Station(Vector3.zero, bus.currentPeoplelist, new Vector3(4, 0, -1.5f)));
        Assert.True(rider.delayTime > 0);
        bus.SkipWalk();
        // After the skip the walk must not start later: 3 s on, the rider is idle at the outside
        // point.
        Scene.Run(3);
        Assert.False(rider.InActionState());
        AssertAt(new Vector3(4, 0, -1.5f), rider.transform.position);
    }

    [Fact]
    public void TouchCameraPitchLimitsAndScreenWidth()
    {
        var wide = Scene.Add<CameraTouchCtrl>("Wide");
        Scene.Run(Scene.FrameTime);
        // Wide has already run a frame at 1280, so its speed staying at half of Narrow's shows
        // that speed is set once, at start, from the width.
        Screen.width = 640;
        var narrow = Scene.Add<CameraTouchCtrl>("Narrow");
        ETCInput.SetAxis("TY", -10000);
        Scene.Run(Scene.FrameTime);
        Assert.Equal(2 * wide.speed, narrow.speed, 4);
        // Huge TY input holds pitch at 89 one way and at 2 the other.
        Assert.Equal(89, wide.angle.x);
        ETCInput.SetAxis("TY", 10000);
        Scene.Run(Scene.FrameTime);
        Assert.Equal(2, wide.angle.x);
    }

    [Fact]
    public void ReversingBeepNeedsMoreThanTwoMetresASecond()
    {
        var body = Scene.Bus().GetComponent<Rigidbody>();
        CrossPlatformInputManager.SetAxis("Vertical", -1);
        body.velocity = new Vector3(0, 0, -1.5f);
        // Backing at 1.5 and at 1 m/s gives no beep over 2 s, while 3 m/s beeps once within 0.5 s.
        Assert.Equal(0, Logged("CarBackSound", () => Scene.Run(2)));
        body.velocity = new Vector3(0, 0, -3);
        Assert.Equal(1, Logged("CarBackSound", () => Scene.Run(0.5f)));
        body.velocity = new Vector3(0, 0, -1);
        Assert.Equal(0, Logged("CarBackSound", () => Scene.Run(2)));
    }

    [Fact]
    public void DampingZeroAndAxleSingleLerpMode()
    {
        BusRoadInfo bus = Scene.Bus();
        bus.transform.eulerAngles = new Vector3(0, 90, 30);
        SmoothFollow rig = Scene.CameraRig(bus.transform);
        Scene.Run(2);
        // Back eases yaw with the bus; its roll damping is 0, so the roll eases to the bare offset.
        Assert.Equal(90, rig.transform.eulerAngles.y, 1);
        Assert.Equal(0, rig.transform.eulerAngles.z, 0);
        rig.ChangeCameraByName("Top", false);
        // Without line rotation, Top should reach the bus rotation times angleOffset. The test
        // compares forward and up vectors rather than Euler angles, which can wrap.
        rig.nowFollowData.useLineRotate = false;
        Scene.Run(3);
        Quaternion wanted = bus.transform.rotation * Quaternion.Euler(rig.nowFollowData.angleOffset);
        AssertAt(wanted * Vector3.forward, rig.transform.forward);
        AssertAt(wanted * Vector3.up, rig.transform.up);
    }

    [Fact]
    public void WallPullsTheCameraInAndLetsItGoBack()
    {
        BusRoadInfo bus = Scene.Bus();
        SmoothFollow rig = Scene.CameraRig(bus.transform);
        Transform anchor = rig.transform.FindChild("AnchorPoint");
        var wall = Scene.Add<BoxCollider>("Wall", new Vector3(0, 1, -3));
        wall.size = new Vector3(4, 4, 0.5f);
        Scene.Run(1);
        // On its first layer the wall leaves the anchor at its preset offset; on layer 8 it pulls
        // the anchor in, to between -6 and -2.5.
        AssertAt(new Vector3(0, 2, -8), anchor.localPosition);
        wall.gameObject.layer = 8;
        Scene.Run(2);
        Assert.InRange(anchor.localPosition.z, -6, -2.5f);
        // Driving off, the camera only goes out.
        bus.GetComponent<Rigidbody>().velocity = Vector3.forward;
        for (int i = 0; i < 150; i++)
        {
            float z = anchor.localPosition.z;
            Scene.Run(Scene.FrameTime);
            // Each frame the anchor z may only stay put or go down, with a tolerance of 0.001.
            Assert.True(anchor.localPosition.z < z + 0.001f);
        }
        wall.gameObject.SetActive(false);
        Scene.Run(3);
        // Once the wall is inactive, the anchor is back at (0, 2, -8) within 3 s.
        AssertAt(new Vector3(0, 2, -8), anchor.localPosition);
    }

    [Fact]
    public void OverrideKeepsTheStoredPresetUntouched()
    {
        SmoothFollow rig = Scene.CameraRig(Scene.Bus().transform);
        Scene.Run(Scene.FrameTime);
        // Copy gives a separate preset, so changing spin leaves the stored Back alone.
        SmoothFollowData spin = rig.ReturnCamera("Back").Copy();
        spin.useLineRotate = true;
        spin.rotateSpeed = new Vector3(0, 10, 0);
        spin.distance = 12;
        rig.OverrideCamera(spin);
        Scene.Run(1);
        Assert.Equal(10, rig.nowFollowData.angleOffset.y, 1);
        Assert.Equal(12, rig.nowFollowData.distance);
        // After 1 s the live yaw offset is 10 and the distance 12, yet spin and the stored Back
        // should still share their starting angleOffset.
        Assert.Equal(spin.angleOffset, rig.ReturnCamera("Back").angleOffset);
    }

    [Fact]
    public void BuyCashButtonAdsAndKeysWithoutUnderscore()
    {
        Scene.Add<Main>("Main");
        Assert.Equal(2, Logged("ads off", () => BuyPaid(Scene.CoinPack("coins", 5, true))));
        BuyCashButton pack = Scene.CoinPack("coins", 5, false);
        Assert.Equal(0, Logged("ads off", () => BuyPaid(pack)));
        EngineLoop.RunContextMenu(pack, "FreshInfo");
        // "coins" has no underscore, so the price text is the whole key.
        Assert.Equal("coins", pack.priceText.text);
    }
}
