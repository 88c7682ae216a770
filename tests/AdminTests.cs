// The admin tools of editor and debug builds: the admin panel and what it holds.
using System;
using System.Collections.Generic;
using System.Linq;
using GameRecorders;
using MapGenerator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit makes a new instance for each test, so the constructor builds a fresh boss scene before
/// every test.
/// </summary>
public class AdminTests : EngineTest
{
    public AdminTests() => BossScene.Build();

    /// <summary>
    /// Each tool is a new inactive child of the panel, with the name/value pairs handed to Add, so
    /// its fields are in place before the test switches it on.
    /// </summary>
    private static T On<T>(GameObject panel, string name, params (string, object)[] fields) where T : Component
        => BossScene.Inactive(name, panel.transform).Add<T>(fields);

    /// <summary>
    /// Returns the same object so that creation, activation and further setup can be chained in one
    /// expression.
    /// </summary>
    private static GameObject Active(GameObject go)
    {
        go.SetActive(true);
        return go;
    }

    // A generated room with its bounds; with a hidden room behind its entry, as the generator places and hides it.
    private static RoomInfo Room(string name, Vector3 center, bool withHiddenRoom = false)
    {
        GameObject room = BossScene.Inactive(name);
        room.transform.position = center;
        // The 10 by 2 by 10 box gives the room its bounds: with the room centred at (0, 0, 40), it
        // spans z 35 to 45.
        room.AddComponent<BoxCollider>().size = new Vector3(10, 2, 10);
        RoomInfo info = room.AddComponent<RoomInfo>();
        Active(room);
        if (withHiddenRoom)
        {
            // The entry sits 5 along z from the centre, on the room's far edge, and the hidden
            // room's trigger sits at 8, outside the room.
            GameObject entry = Active(BossScene.Inactive("Entry", room.transform));
            entry.transform.position = center + new Vector3(0, 0, 5);
            GameObject hiddenGo = BossScene.Inactive("Hidden room", room.transform);
            GameObject trigger = Active(BossScene.Inactive("Trigger", hiddenGo.transform));
            trigger.transform.position = center + new Vector3(0, 0, 8);
            trigger.AddComponent<BoxCollider>().isTrigger = true;
            // The hidden room gets its trigger, hider, walls and projectile logic before it is
            // activated. It is then initialized with the entry and hidden, in that order.
            HiddenRoom hidden = hiddenGo.Add<HiddenRoom>(("_triggerColliderEventCaller", trigger.AddComponent<TriggerColliderEventCaller>()),
                ("_hidder", BossScene.Inactive("Hidder", hiddenGo.transform)), ("_wallsParent", Active(BossScene.Inactive("Walls", hiddenGo.transform))),
                ("_projectileExternLogic", hiddenGo.AddComponent<ProjectileExternLogic>()));
            Active(hiddenGo);
            hidden.Initialize(entry.AddComponent<RoomEntry>());
            hidden.Hide();
        }
        return info;
    }

    [Fact]
    public void InADebugBuildTheAdminActionOpensThePanelStoppingTimeAndItsToolsMoveHeroesReplayAndSwitchTheCamera()
    {
        // The variable is saved here and put back in finally, because the test changes it to
        // switch between release and debug builds.
        string debugBuild = Environment.GetEnvironmentVariable("GAME_DEBUG_BUILD");
        try
        {
            Hero hero = BossScene.Hero;
            Boss2Tests.GiveGamepad(hero);
            // A base speed of 2 is the value expected back at 1136 once no-clip is turned off, as
            // opposed to the 5 it gives while on.
            hero.Movable.Speed = 2;
            Camera camera = Camera.main;
            camera.gameObject.AddComponent<CameraHeroesFollower>();
            Room("Room 1", new Vector3(20, 0, 0));
            Room("Room 2", new Vector3(0, 0, 40), withHiddenRoom: true);
            GameObject torch = BossScene.Inactive("Torch");
            // With a position track, the recorder follows the torch. It is moved at 1115, and the
            // replay at 1152 must show it at its new place.
            torch.AddComponent<TrackMyStates>().Set("_stateTrackInfos", new List<StateTrackInfoCollection> { ScriptableObject.CreateInstance<PositionTrackInfo>() });
            Active(torch);
            GameObject recorderGo = BossScene.Inactive("Game recorder");
            GameRecorder recorder = recorderGo.Add<GameRecorder>(("_secondsToKeep", 5f), ("_recordPerSeconds", 10f));
            GameRecordPlayer replayer = recorderGo.AddComponent<GameRecordPlayer>();
            Active(recorderGo);
            // The torch is registered before recording starts, so it is part of the record from
            // its first frame.
            recorder.AddInitialGameObject(torch);
            recorder.StartRecord();

            // The admin canvas: the controller and its panel of tools.
            GameObject panel = BossScene.Inactive("Admin panel");
            Toggle noClip = On<Toggle>(panel, "No clip");
            AdminSetNoClip noClipTool = noClip.gameObject.Add<AdminSetNoClip>(("_toggle", noClip));
            TMP_Dropdown rooms = On<TMP_Dropdown>(panel, "Rooms");
            rooms.gameObject.Add<AdminTeleportToRoom>(("_dropdown", rooms));
            TMP_Dropdown hiddenRooms = On<TMP_Dropdown>(panel, "Hidden rooms");
            hiddenRooms.gameObject.Add<AdminTeleportToHiddenRoom>(("_dropdown", hiddenRooms));
            Button play = On<Button>(panel, "Play record");
            play.gameObject.Add<AdminPlayRecord>(("_button", play));
            GameObject perspective = BossScene.Inactive("Perspective", panel.transform);
            perspective.AddComponent<SwitchCameraProjectionKind>();
            // The tools are switched on first and the panel last, so each tool is active as soon
            // as its panel is.
            foreach (Transform tool in panel.transform) tool.gameObject.SetActive(true);
            panel.SetActive(true);
            AdminUIController controller = new GameObject("Admin UI").Add<AdminUIController>(("_adminPanel", panel));
            // Two frames let the new components start before anything is asserted.
            Engine.Step(2);
            torch.transform.position = new Vector3(3, 0, 3);
            // One second of recording with the torch at (3, 0, 3), well within the 5 seconds set
            // in _secondsToKeep.
            Engine.StepSeconds(1f);
            // The private _playerAction field is read so the admin input actions can be performed
            // directly, without a real device.
            var actions = controller.Get<PlayerActions>("_playerAction").AdminUIAction;
            // The panel was activated at 1112, but it is hidden by the time the frames have run.
            Assert.False(panel.activeSelf);

            Environment.SetEnvironmentVariable("GAME_DEBUG_BUILD", null); // a release build: no admin panel
            actions.ShowDebugWindow.Perform(1f);
            Assert.False(panel.activeSelf);
            Environment.SetEnvironmentVariable("GAME_DEBUG_BUILD", "1");
            actions.ShowDebugWindow.Perform(1f);
            // The panel only shows after a frame, so a step comes before the check.
            Engine.Step(1);
            Assert.True(panel.activeSelf);
            // While the panel is open, time stands still and the camera is still perspective.
            Assert.Equal(0f, Time.timeScale);
            Assert.False(camera.orthographic);

            // Turning no-clip on makes the hero immune and untargetable at speed 5, and turning it
            // off restores all three.
            noClip.isOn = true;
            Assert.True(hero.Health.IsImune);
            Assert.Equal(5f, hero.Movable.GetSpeedModifiedValue());
            Assert.False(hero.GetComponent<EnemyTeamTarget>().Enabled);
            noClip.isOn = false;
            Assert.False(hero.Health.IsImune);
            Assert.Equal(2f, hero.Movable.GetSpeedModifiedValue());
            Assert.True(hero.GetComponent<EnemyTeamTarget>().Enabled);

            // Picking Room 1 moves the hero to its centre, (20, 0, 0), and the dropdown is back at
            // index 0 afterwards.
            rooms.value = rooms.options.FindIndex(o => o.text == "Room 1");
            Assert.Equal(new Vector3(20, 0, 0), hero.transform.position);
            Assert.Equal(0, rooms.value);
            // Hidden rooms are listed by the path of their room and name.
            hiddenRooms.value = hiddenRooms.options.FindIndex(o => o.text == "Room 2/Hidden room");
            Assert.Equal(new Vector3(-0.5f, 0, 45.5f), hero.transform.position); // just past the entry to the hidden room

            // Playing the record deactivates the current level. Closing the panel afterwards
            // restores a time scale of 1 and leaves the camera orthographic.
            play.onClick.Invoke();
            Assert.False(BossScene.Globals.CurrentLevel.gameObject.activeSelf);
            actions.ShowDebugWindow.Perform(1f);
            Assert.False(panel.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(camera.orthographic);
            Engine.StepSeconds(2f);
            // After two seconds of replay, the replayed copy of the torch (named like it, but not
            // the original) stands where the torch was recorded.
            Assert.Equal(new Vector3(3, 0, 3), replayer.GetComponentsInChildren<Transform>().First(t => t.name.StartsWith("Torch") && t != torch.transform).position);

            float size = camera.orthographicSize;
            actions.ChangeCameraProjection.Perform(1f); // Orthographic1 to Orthographic2
            Assert.True(camera.orthographicSize > size);
            // The whole run must end with no logged engine errors.
            Assert.Empty(Engine.Errors);
        }
        finally
        {
            // Restores the saved build setting even when an assertion fails, so later tests see
            // the variable as it was.
            Environment.SetEnvironmentVariable("GAME_DEBUG_BUILD", debugBuild);
        }
    }
}
