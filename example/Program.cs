// The host's part, as Unity would play it: builds one scene, sends what the rest of the game sends
// (ParkOK from the stop's trigger, "ResetCamera", the mission flow's calls), feeds input through
// the input stand-ins and runs frames at 50 a second, printing what each job gives.
using System;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

static class Program
{
    static void Main()
    {
        Scene.Add<global::Main>("Main", Vector3.zero);
        var flow = Scene.Add<GameFlow>("GameFlow", Vector3.zero);

        Console.WriteLine("== J1 AI car");
        AICar car = Scene.TrafficCar(new Vector3(100, 0, 0), new Vector3(100, 0, 20), new Vector3(120, 0, 20));
        for (int i = 1; i <= 4; i++)
        {
            Scene.Run(1);
            Console.WriteLine($"{i}s: at {car.transform.position}, yaw {car.transform.eulerAngles.y:F1}, to {(car.point ? car.point.name : "none")}");
        }

        Console.WriteLine("== J2 Bus stop boarding");
        BusRoadInfo bus = Scene.Bus();
        BusParkMission stop = Scene.BusStop(new Vector3(8, 0, 0), 6);
        Scene.Run(Scene.FrameTime);
        Console.WriteLine($"waiting after Start: {stop.list.Count} of 6");
        stop.SendMessage("ParkOK", bus.gameObject);
        float seconds = 0;
        for (; stop && seconds < 30; seconds += 0.5f) Scene.Run(0.5f);
        Console.WriteLine($"stop removed after {seconds}s: {!stop}; BusPeopleGoInOver heard {flow.boardingsDone} time(s)");

        Console.WriteLine("== J3 School stop boarding");
        SchoolOverBusNode school = Scene.School(new Vector3(0, 0, 10), new Vector3(3, 0, 6), new Vector3(-2, 0, 9), new Vector3(0, 0, 12));
        bus.StartWalk(school);
        Console.WriteLine("timeList (walk, delay, end): " + string.Join(" ", bus.timeList));
        Console.WriteLine($"riders {bus.currentPeoplelist.Count}, node sent {school.peopleIndex}");
        Scene.Run(8);
        Console.WriteLine("inside after 8 s: " + string.Join(", ", school.getInList.Select(p => p.InBusSpace())));

        Console.WriteLine("== J5 Skip the walk (StartFinishSchoolWalk, context menu StartWalk)");
        SchoolOverBusNode school2 = Scene.School(new Vector3(-10, 0, 0), new Vector3(-10, 0, 0));
        bus.StartFinishSchoolWalk(school2);
        EngineLoop.RunContextMenu(bus, "StartWalk");
        Scene.Run(0.5f);
        bus.SkipWalk();
        Console.WriteLine($"after SkipWalk: walking {school2.getInList[0].InActionState()}, inside {school2.getInList[0].InBusSpace()}");

        Console.WriteLine("== J6 Riders");
        Console.WriteLine($"inside: {bus.PassagerNumber()}");

        Console.WriteLine("== J4 Get-off stop");
        EngineLoop.RunContextMenu(bus, "GetOffPoint");
        Console.WriteLine("exit path: " + string.Join(" -> ", bus.getOffPathList.Select(t => t.name)));
        var gettingOff = school.getInList.Take(2).ToList();
        GetOffBusNode station = Scene.Station(new Vector3(6, 0, 0), gettingOff, new Vector3(6, 0, -1), new Vector3(7, 0, 2));
        bus.StartWalk(station);
        Console.WriteLine("timeList (walk, delay, end): " + string.Join(" ", bus.timeList) + $"; node's list now {station.getOutList.Count}");
        Scene.Run(6);
        Console.WriteLine("standing at: " + string.Join(" ", gettingOff.Select(p => p.transform.position)) + $"; inside: {bus.PassagerNumber()}");
        UnityEngine.Object.Destroy(school.getInList[2].gameObject);
        Scene.Run(Scene.FrameTime);
        Console.WriteLine($"one rider destroyed, inside: {bus.PassagerNumber()}");

        Console.WriteLine("== J8 Coin pack label");
        BuyCashButton pack = Scene.CoinPack("coinpack_large_0.99", 1234567, true);
        EngineLoop.RunContextMenu(pack, "FreshInfo");
        Console.WriteLine($"\"{pack.coinText.text}\" \"{pack.priceText.text}\"");

        Console.WriteLine("== J7 Buy a coin pack");
        pack.ClickBuy();
        Console.WriteLine($"money: {(global::Main.Sington().GetUserData().money)}");

        Console.WriteLine("== J9 Touch camera");
        Screen.width = 640;
        var touch = Scene.Add<CameraTouchCtrl>("TouchCamera", Vector3.zero);
        touch.angle = new Vector3(30, 0, 0);
        ETCInput.SetAxis("TX", 20);
        ETCInput.SetAxis("TY", -20);
        Scene.Run(1);
        Console.WriteLine($"speed {touch.speed} at width 640; 1 s: {touch.transform.eulerAngles}");
        Scene.Run(3);
        Console.WriteLine($"4 s: {touch.transform.eulerAngles}");
        ETCInput.SetAxis("TX", 0);
        ETCInput.SetAxis("TY", 0);
        NotificationCenter.DefaultCenter.PostNotification(null, "ResetCamera");
        Scene.Run(Scene.FrameTime);
        Console.WriteLine($"ResetCamera: {touch.transform.eulerAngles}");

        Console.WriteLine("== J10 Lights and reversing beep");
        var lights = bus.GetComponent<CarLightsCtrl>();
        bus.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, -3);
        CrossPlatformInputManager.SetAxis("Horizontal", 1);
        CrossPlatformInputManager.SetAxis("Vertical", -1);
        CrossPlatformInputManager.SetButtonDown("Jump");
        Scene.Run(2.5f);
        Console.WriteLine($"right {lights.rightLight[0].activeSelf}, left {lights.leftLight[0].activeSelf}, brake {lights.breakLight[0].activeSelf}");
        CrossPlatformInputManager.SetAxis("Vertical", 0);
        CrossPlatformInputManager.SetButtonUp("Jump");
        bus.GetComponent<Rigidbody>().velocity = new Vector3(0, 1, 5);
        Scene.Run(1.5f);
        Console.WriteLine($"released: right {lights.rightLight[0].activeSelf}, brake {lights.breakLight[0].activeSelf}");

        Console.WriteLine("== J11 Camera presets");
        SmoothFollow rig = Scene.CameraRig(bus.transform);
        Transform anchor = rig.transform.FindChild("AnchorPoint");
        rig.OnChangeCamera += (target, data) => Console.WriteLine($"OnChangeCamera: {data.name} on {target.name}");
        rig.OnChangeTarget += (target, data) => Console.WriteLine($"OnChangeTarget: {target.name}");
        Scene.Run(Scene.FrameTime);
        Console.WriteLine($"start: angles {rig.transform.eulerAngles}, anchor {anchor.localPosition}");
        rig.ChangeCameraByName("Top");
        Scene.Run(1);
        Console.WriteLine($"1 s to Top: angles {rig.transform.eulerAngles}, anchor {anchor.localPosition}");
        rig.ChangeCameraByName("Nowhere");
        rig.ChangeTargetAtNext(car.transform);
        rig.ChangeCameraByName("Back", false);
        Console.WriteLine($"snapped: anchor {anchor.localPosition}");
        rig.ChangeTargetNow(bus.transform);
        SmoothFollowData nearer = rig.ReturnCamera("Back").Copy();
        nearer.distance = 6;
        rig.OverrideCamera(nearer);
        Console.WriteLine($"stored distance {rig.ReturnCamera("Back").distance}, live {rig.nowFollowData.distance}");

        Console.WriteLine("== J12 Camera each frame");
        Scene.Run(1);
        Console.WriteLine($"bus climbing at {bus.transform.position}: rig {rig.transform.position}, angles {rig.transform.eulerAngles}, anchor {anchor.localPosition}");
        var wall = Scene.Add<BoxCollider>("Wall", bus.transform.position + new Vector3(0, 1.5f, -3), bus.transform);
        wall.size = new Vector3(4, 4, 0.5f);
        wall.gameObject.layer = 8;
        Scene.Run(1);
        Console.WriteLine($"wall: anchor {anchor.localPosition}");
        wall.gameObject.SetActive(false);
        Scene.Run(2);
        Console.WriteLine($"no wall: anchor {anchor.localPosition}");

        Console.WriteLine("== J13 Fade change");
        rig.ChangeCameraByNameWithFade("Top", 0.5f, 0.3f);
        for (int i = 1; i <= 6; i++)
        {
            Scene.Run(0.25f);
            FadeEffect fade = GameObject.FindObjectOfType<FadeEffect>();
            Console.WriteLine($"{i * 0.25f:F2}s: alpha {(fade ? fade.alpha.ToString("F2") : "gone")}, preset {rig.nowFollowData.name}");
        }

        Console.WriteLine("== J14 Shake");
        Transform lens = anchor.GetChild(0);
        rig.ShakeCamera(1, 0.5f);
        rig.ChangeCameraByName("Back", false);
        rig.ShakeCamera(1, 0.5f);
        rig.ShakeCamera(1, 0.5f);
        Scene.Run(0.5f);
        Console.WriteLine($"shaking: {lens.localPosition}");
        Scene.Run(0.6f);
        Console.WriteLine($"after: {lens.localPosition}");
    }
}
