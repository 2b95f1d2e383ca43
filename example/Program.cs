// The host's part: builds one scene, sends what the rest of the game sends, feeds input and runs
// frames at 50 a second, printing what each job gives.
using System.Linq;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using static System.Console;

static class Program
{
    /// <summary>
    /// Joins the items' ToString results with single spaces, so each list fits on one printed line.
    /// </summary>
    static string Join<T>(System.Collections.Generic.IEnumerable<T> items) => string.Join(" ", items);

    /// <summary>
    /// Every section builds on the same scene, and later sections reuse earlier objects: the bus
    /// from the bus stop, the first school's pupils at the get-off stop, the car and the bus as
    /// camera targets. Reordering or dropping a section changes what later ones print.
    /// </summary>
    static void Main()
    {
        // Added first so that its Awake stores the instance that Sington returns, which the Buy
        // section reads. global:: is needed because inside Program the simple name Main means this
        // method.
        Scene.Add<global::Main>("Main");
        // Its Awake registers for BusPeopleGoInOver at once, so it has to exist before the bus
        // stop can post that name.
        var flow = Scene.Add<GameFlow>("GameFlow");

        WriteLine("== AI car");
        // TrafficCar links the route as Point0 then Point1 and points the car at Point0, so the
        // name printed below tells how far along the route the car is.
        AICar car = Scene.TrafficCar(new Vector3(100, 0, 0), new Vector3(100, 0, 20), new Vector3(120, 0, 20));
        // 2.5 s is 125 frames of 0.02 s.
        Scene.Run(2.5f);
        WriteLine($"2.5 s: at {car.transform.position}, yaw {car.transform.eulerAngles.y:F1}, to {car.point.name}");
        Scene.Run(1.5f);
        // The bool cast uses Object's conversion, which is false for null and for a destroyed
        // point alike.
        WriteLine($"4 s: at {car.transform.position}, point left {(bool)car.point}");

        WriteLine("== Bus stop");
        BusRoadInfo bus = Scene.Bus();
        BusParkMission stop = Scene.BusStop(new Vector3(8, 0, 0), 6);
        // Both pieces register with UITween in Awake, before SetActive, so showing or hiding by
        // name still finds the one that starts hidden.
        GameObject door = Scene.UiPiece("OpenBusDoor", false), door2 = Scene.UiPiece("OpenBusDoor2", true);
        // One frame, so every behaviour made so far gets its Start before the stop is read.
        Scene.Run(Scene.FrameTime);
        WriteLine($"waiting after Start: {stop.list.Count} of 6");
        // Goes to each component on the Trigger object that has a ParkOK method, with the bus's
        // GameObject as the argument.
        stop.SendMessage("ParkOK", bus.gameObject);
        float seconds = 0;
        // Runs in half-second steps until the stop is destroyed or 30 s pass, so the printed time
        // is rounded up to the step in which it went; 30 means it was never removed.
        for (; stop && seconds < 30; seconds += 0.5f) Scene.Run(0.5f);
        WriteLine($"door shown {door.activeSelf}; stop removed after {seconds} s; door2 shown {door2.activeSelf}; BusPeopleGoInOver heard {flow.boardingsDone}");

        WriteLine("== School stop");
        SchoolOverBusNode school = Scene.School(new Vector3(0, 0, 10), new Vector3(3, 0, 6), new Vector3(-2, 0, 9), new Vector3(0, 0, 12));
        bus.StartWalk(school);
        // Read before any frame, so this shows only what StartWalk set up itself.
        WriteLine($"timeList {Join(bus.timeList)}; riders {bus.currentPeoplelist.Count}");
        Scene.Run(8);
        // InBusSpace reads DancePeople's isGetOn, which Arrive sets only at the end of a boarding
        // walk.
        WriteLine($"inside after 8 s: {Join(school.getInList.Select(p => p.InBusSpace()))}");

        WriteLine("== Skip (after StartFinishSchoolWalk and the context menu StartWalk)");
        // One pupil, standing on the school's own spot.
        SchoolOverBusNode school2 = Scene.School(new Vector3(-10, 0, 0), new Vector3(-10, 0, 0));
        DancePeople pupil = school2.getInList[0];
        bus.StartFinishSchoolWalk(school2);
        // RunContextMenu finds the method by reflection and throws unless exactly one method of
        // that name carries [ContextMenu].
        EngineLoop.RunContextMenu(bus, "StartWalk");
        Scene.Run(0.5f);
        bus.SkipWalk();
        // Both values are the pupil's own walking and isGetOn flags, read straight after the skip
        // without a frame.
        WriteLine($"walking {pupil.InActionState()}, inside {pupil.InBusSpace()}");

        WriteLine("== Riders");
        WriteLine($"inside: {bus.PassagerNumber()}");

        WriteLine("== Get-off stop");
        EngineLoop.RunContextMenu(bus, "GetOffPoint");
        // The first two pupils of the first school, who boarded above, are the ones sent off.
        var gettingOff = school.getInList.Take(2).ToList();
        // Station copies this list into getOutList, so the printed count is the node's own list,
        // not this one.
        GetOffBusNode station = Scene.Station(new Vector3(6, 0, 0), gettingOff, new Vector3(6, 0, -1), new Vector3(7, 0, 2));
        bus.StartWalk(station);
        // Bus made GetOffPath's children in the order Outside, Step, which is the child order the
        // path names come from.
        WriteLine($"exit path {Join(bus.getOffPathList.Select(t => t.name))}; timeList {Join(bus.timeList)}; node's list {station.getOutList.Count}");
        Scene.Run(6);
        WriteLine($"standing at {Join(gettingOff.Select(p => p.transform.position))}; inside {bus.PassagerNumber()}");
        // Destroy takes effect only at the end of a frame, hence the single frame before the count
        // is read.
        Object.Destroy(school.getInList[2].gameObject);
        Scene.Run(Scene.FrameTime);
        WriteLine($"one destroyed, inside {bus.PassagerNumber()}");

        WriteLine("== Coin pack label");
        BuyCashButton pack = Scene.CoinPack("coinpack_large_0.99", 1234567, true);
        EngineLoop.RunContextMenu(pack, "FreshInfo");
        WriteLine($"{pack.coinText.text} {pack.priceText.text}");

        WriteLine("== Buy");
        pack.ClickBuy();
        // Read through the instance that Main's Awake stored at the start.
        WriteLine($"money: {(global::Main.Sington().GetUserData().money)}");

        WriteLine("== Touch camera");
        // Set before the component is added, so both its Awake and its Start see 640 rather than
        // the default 1280.
        Screen.width = 640;
        var touch = Scene.Add<CameraTouchCtrl>("TouchCamera");
        touch.angle = new Vector3(30, 0, 0);
        ETCInput.SetAxis("TX", 20);
        ETCInput.SetAxis("TY", -20);
        Scene.Run(4);
        WriteLine($"speed {touch.speed} at width 640; 4 s: {touch.transform.eulerAngles}");
        ETCInput.SetAxis("TX", 0);
        ETCInput.SetAxis("TY", 0);
        // A null sender; the post reaches each live observer registered under ResetCamera.
        NotificationCenter.DefaultCenter.PostNotification(null, "ResetCamera");
        Scene.Run(Scene.FrameTime);
        WriteLine($"ResetCamera: {touch.transform.eulerAngles}");

        WriteLine("== Lights and beep");
        var lights = bus.GetComponent<CarLightsCtrl>();
        // The Rigidbody moves only by velocity, so 2.5 s at -3 shifts the bus 7.5 units along -z.
        bus.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, -3);
        CrossPlatformInputManager.SetAxis("Horizontal", 1);
        CrossPlatformInputManager.SetAxis("Vertical", -1);
        // Held until SetButtonUp below.
        CrossPlatformInputManager.SetButtonDown("Jump");
        Scene.Run(2.5f);
        WriteLine($"right, left, brake: {lights.rightLight[0].activeSelf} {lights.leftLight[0].activeSelf} {lights.breakLight[0].activeSelf}");
        CrossPlatformInputManager.SetAxis("Vertical", 0);
        CrossPlatformInputManager.SetButtonUp("Jump");
        // Over the next 1.5 s this moves the bus up 1.5 and forward 7.5 along z.
        bus.GetComponent<Rigidbody>().velocity = new Vector3(0, 1, 5);
        Scene.Run(1.5f);
        WriteLine($"released: right {lights.rightLight[0].activeSelf}, brake {lights.breakLight[0].activeSelf}");

        WriteLine("== Camera presets");
        SmoothFollow rig = Scene.CameraRig(bus.transform);
        // FindChild looks only at the rig's direct children.
        Transform anchor = rig.transform.FindChild("AnchorPoint");
        // Subscribed before any preset change, so every later change that raises the event prints
        // a line.
        rig.OnChangeCamera += (target, data) => WriteLine($"OnChangeCamera {data.name} on {target.name}");
        // One frame so the rig's Start runs before its first reading.
        Scene.Run(Scene.FrameTime);
        WriteLine($"start: {rig.transform.eulerAngles}, anchor {anchor.localPosition}");
        rig.ChangeCameraByName("Top");
        Scene.Run(1);
        // A name with no preset in cameraList.
        rig.ChangeCameraByName("Nowhere");
        rig.ChangeTargetAtNext(car.transform);
        rig.ChangeCameraByName("Back", false);
        rig.ChangeTargetNow(bus.transform);
        // Printed right after the calls, before any frame runs.
        WriteLine($"target {rig.target.name}, preset {rig.nowFollowData.name}");

        WriteLine("== Camera each frame");
        Scene.Run(1);
        WriteLine($"bus at {bus.transform.position}: rig {rig.transform.position} {rig.transform.eulerAngles}, anchor {anchor.localPosition}");
        // Parented to the bus so it moves with it, 3 units toward -z and 1.5 up; layer 8 is the
        // one Back's cullLayer of 1 << 8 selects, so a Linecast with that mask can hit it.
        var wall = Scene.Add<BoxCollider>("Wall", bus.transform.position + new Vector3(0, 1.5f, -3), bus.transform);
        wall.size = new Vector3(4, 4, 0.5f);
        wall.gameObject.layer = 8;
        Scene.Run(1);
        Write($"wall: anchor {anchor.localPosition}; ");
        // Inactive objects drop out of EngineLoop.Active, so Linecast no longer sees the wall.
        wall.gameObject.SetActive(false);
        Scene.Run(2);
        WriteLine($"gone: {anchor.localPosition}");

        WriteLine("== Fade");
        rig.ChangeCameraByNameWithFade("Top", 0.5f, 0.3f);
        for (int i = 1; i <= 6; i++)
        {
            Scene.Run(0.25f);
            // Null once the fader has destroyed itself; the bool check then prints gone.
            FadeEffect fade = Object.FindObjectOfType<FadeEffect>();
            WriteLine($"{i * 0.25f:F2} s: alpha {(fade ? fade.alpha.ToString("F2") : "gone")}, {rig.nowFollowData.name}");
        }

        WriteLine("== Shake");
        // The Camera object that CameraRig put under AnchorPoint.
        Transform lens = anchor.GetChild(0);
        // The first shake is asked for before switching back to Back, whose preset sets useShake;
        // Top's leaves it false.
        rig.ShakeCamera(1, 0.5f);
        rig.ChangeCameraByName("Back", false);
        rig.ShakeCamera(1, 0.5f);
        rig.ShakeCamera(1, 0.5f);
        // Half a second in, the lens is still offset.
        Scene.Run(0.5f);
        Write($"shaking: {lens.localPosition}; ");
        // The stub shake lasts its duration and then puts the lens back at the local position it
        // had when the shake began.
        Scene.Run(0.6f);
        WriteLine($"after: {lens.localPosition}");
    }
}
