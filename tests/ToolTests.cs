/*
 * Drives the host through its tool scenes and data utilities. Each entity test starts a new device
 * on a fresh state folder, switches scenes with a command, then works the scene through named
 * controls: Select, Type and Click. EntityIntegrationTest.Instance.TestedEntity always points at
 * the last spawned entity, so tests keep it in a local right after the Spawn they care about. The
 * upload test reads the backend.json that the host writes. The version test moves the working
 * directory and puts it back at the end.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// Jobs 21 to 23: the entity test scene, the data-table upload, the data version file.
public class ToolTests
{
    // A new device past the splash screen opens the entity test scene, as the editor does.
    private static GameHost OpenEntityTestScene(string deviceId)
    {
        // Every call gets its own temporary folder, so no PlayerPrefs or backend state carries
        // over from an earlier test.
        GameHost host = TestGame.Start(TestGame.NewStateFolder(), deviceId);
        host.Wait(3);
        // A scene command goes straight to the tool scene, skipping the tutorial and menu that
        // StartInMenu walks through.
        host.Execute("scene " + ToolScenes.EntityTest);
        return host;
    }

    [Fact]
    public void EntityTestSceneSpawnsADataUnitSwitchesItsMovingOffAndOnDestroysItAndDataUnitsFight()
    {
        GameHost host = OpenEntityTestScene("entity-test");
        // Select returns whether the option exists, so a unit id missing from the data fails here
        // and not at a later, less clear assert.
        Assert.True(host.Select("Entity", "ud_1_01"));
        host.Select("Player", "Player2");
        host.Type("PosY", "-8");
        Assert.True(host.Click("Spawn"));

        // Taken now, because any later Spawn replaces TestedEntity.
        Entity unit = EntityIntegrationTest.Instance.TestedEntity;
        Assert.Equal("ud_1_01", unit.Model.EntityConfig.UniqueID);
        Assert.Equal(PlayerSlot.Player2, unit.Model.PlayerSlotBelongingTo);
        Assert.Equal(-8f, unit.transform.position.y);
        host.Wait(3);
        Assert.Equal(EntityActionState.Moving, unit.Model.CurrentActionState);
        float y = unit.transform.position.y;
        // The unit started at -8, so any larger y shows it moved during the three seconds.
        Assert.True(y > -8f);

        host.Select("Behaviour", "MoveAlongPath");
        host.Click("Deactivate");
        // y is read again after Deactivate, so a step taken in the click's own frame is not
        // counted; an unchanged y one second later shows movement stopped.
        y = unit.transform.position.y;
        host.Wait(1);
        Assert.Equal(y, unit.transform.position.y);
        host.Click("Activate");
        host.Wait(1);
        Assert.True(unit.transform.position.y > y);

        host.Click("Destroy");
        // Unity's overloaded == treats a destroyed object as null, so this holds once Destroy has
        // removed the unit.
        Assert.True(EntityIntegrationTest.Instance.TestedEntity == null);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Entity>());

        // A gun turret and a light tank, dropped at once, are no previews: they fight.
        host.Select("Entity", "ud_4_01");
        host.Select("Player", "Player1");
        host.Type("PosY", "-2");
        host.Click("Spawn");
        host.Select("Entity", "ud_2_01");
        host.Select("Player", "Player2");
        host.Type("PosY", "6");
        host.Click("Spawn");
        host.Wait(4);
        // TestedEntity is now the Player2 light tank, the last one spawned, so its lower health
        // shows the turret fired on it.
        Assert.True(EntityIntegrationTest.Instance.TestedEntity.Model.CurrentHealth.AsFloat() < 950);
    }

    [Fact]
    public void EntityTestSceneRemovesAUnitKilledWhileItDeploys()
    {
        GameHost host = OpenEntityTestScene("entity-test-deploying");
        // An explosive drone blows up at a turret as it lands, killing a rifleman beside it that is still deploying.
        host.Select("Entity", "ud_2_05");
        host.Type("PosY", "-1");
        host.Click("Spawn");
        host.Wait(1.5f);
        host.Select("Entity", "ud_1_01");
        host.Select("Player", "Player2");
        host.Type("PosX", "1");
        host.Type("PosY", "0");
        host.Click("Spawn");
        // Kept before the turret's Spawn overwrites TestedEntity; the later null check again
        // relies on Unity's == for destroyed objects.
        Entity rifleman = EntityIntegrationTest.Instance.TestedEntity;
        host.Select("Entity", "ud_4_01");
        host.Type("PosX", "0");
        host.Click("Spawn");
        host.Wait(0.5f);
        Assert.True(rifleman == null);
    }

    [Fact]
    public void EntityTestSceneSpawnsATestDummyWithItsOwnConfigAndRefusesAnUnknownId()
    {
        GameHost host = OpenEntityTestScene("entity-test-dummy");

        // An unknown id throws before anything is placed; the frame that follows lets any leftover
        // object show up in the empty-scene check.
        Assert.Throws<ArgumentException>(() => EntityIntegrationTest.Instance.SpawnUnit("NoSuchUnit", PlayerSlot.Player1, Vector3.zero));
        host.Frame();
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Entity>());

        host.Select("Entity", "TestFlying");
        host.Click("Spawn");
        Entity dummy = EntityIntegrationTest.Instance.TestedEntity;
        Assert.Equal(UnitType.Air, dummy.Model.EntityConfig.UnitType);
        Assert.Equal(200, dummy.Model.MaxHealth);
        host.Wait(5);
        Assert.Equal(EntityActionState.Idle, dummy.Model.CurrentActionState);
        Assert.True(dummy.transform.position.y > 4f);
    }

    [Fact]
    public void EntityTestSceneDeploysAPlayerStatModBuildingAndTurnsTheSecondPlayersStrike()
    {
        GameHost host = OpenEntityTestScene("entity-test-spell");
        // Error output is captured so that exceptions the game only logs can be asserted against;
        // it is restored before the asserts run.
        TextWriter stderr = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetError(log);
        // The supply depot raises its player's energy; with no match there is no player, and it just deploys.
        host.Select("Entity", "ud_4_06");
        host.Select("Player", "Player1");
        host.Type("PosY", "-8");
        host.Click("Spawn");
        host.Wait(2.5f);
        // The second player's orbital strike on it comes turned round, as that player's units are.
        host.Select("Entity", "ud_5_03");
        host.Select("Player", "Player2");
        host.Click("Spawn");
        host.Wait(0.1f);
        Console.SetError(stderr);
        Assert.DoesNotContain("Exception", log.ToString());
        // An up vector with y of -1, to three decimal places, means the strike points down the
        // board, the reverse of Player1's orientation.
        Assert.Equal(-1f, UnityEngine.Object.FindObjectOfType<DelayedDirektStrike>().transform.up.y, 3);
    }

    [Fact]
    public void EntityTestSceneUnitLetsGoOfAnEnemyThatLeavesItsAggroRange()
    {
        GameHost host = OpenEntityTestScene("entity-test-aggro");
        // A light tank held beside the lane, out of its gun's reach, sees an unarmed commando tank walk up the lane.
        host.Select("Entity", "ud_2_01");
        host.Select("Player", "Player1");
        host.Type("PosX", "6");
        host.Type("PosY", "-6");
        host.Click("Spawn");
        // Kept before the commando's Spawn replaces TestedEntity.
        Entity tank = EntityIntegrationTest.Instance.TestedEntity;
        host.Select("Behaviour", "MoveAlongPath");
        host.Click("Deactivate");
        host.Select("Entity", "ud_2_06");
        host.Select("Player", "Player2");
        host.Type("PosX", "0");
        host.Click("Spawn");
        Entity commando = EntityIntegrationTest.Instance.TestedEntity;
        host.Wait(1.5f);
        // Assert.Same checks reference identity, so the target must be this exact commando and not
        // some other entity.
        Assert.Same(commando, tank.Model.CurrentAggroTarget);

        host.Wait(3.5f);
        // The commando has walked on past y = -3 by now; the tank lost its target without being
        // moved.
        Assert.True(commando.transform.position.y > -3);
        Assert.Null(tank.Model.CurrentAggroTarget);
    }

    [Fact]
    public void UploadSendsTheListedTablesOfTheDataFolderToTheBackend()
    {
        string state = TestGame.NewStateFolder();
        GameHost host = TestGame.Start(state, "upload");
        host.Wait(3);
        host.Execute("scene " + ToolScenes.DataUpdater);
        Assert.True(host.Click("UpdateAll"));
        host.Wait(0.5f);

        // The upload writes into the backend state file of this device's folder, under dataTables.
        JObject tables = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(state, "backend.json")))["dataTables"];
        // Names are sorted ordinally, so the order in which tables were uploaded does not matter.
        Assert.Equal(new[] { "CommanderData", "GlobalVariables", "arenaData", "boxStore", "playerLevelConfig", "unitData" },
            tables.Properties().Select(p => p.Name).OrderBy(n => n, StringComparer.Ordinal));
        JArray units = JArray.Parse(File.ReadAllText(Path.Combine(Application.dataPath, "DataTable", "unitData.json")));
        // DeepEquals compares JSON structure and values, so whitespace in the source file plays no
        // part.
        Assert.True(JToken.DeepEquals(units, tables["unitData"]));
    }

    [Fact]
    public void DataVersionFileIsReadAndBumpedInThePlatformsBundleFolder()
    {
        string folder = TestGame.NewStateFolder();
        string bundles = Path.Combine(folder, "AssetBundles", AssetBundles.Utility.GetPlatformName());
        Directory.CreateDirectory(bundles);
        File.WriteAllText(Path.Combine(bundles, "DataVersion.json"), "{\"version\":9}\n");
        string before = Directory.GetCurrentDirectory();
        // The version utilities find AssetBundles/<platform> relative to the working directory, so
        // the test runs from inside the temporary folder.
        Directory.SetCurrentDirectory(folder);
        try
        {
            int version = 0;
            // The version read from the file comes back through the ref argument.
            Assert.True(AlmeliaUtility.LoadDataVersionFile(ref version));
            Assert.Equal(9, version);

            Assert.True(AlmeliaUtility.IncreaseDataVersionFile());
            AlmeliaUtility.LoadDataVersionFile(ref version);
            Assert.Equal(10, version);

            // A pretty-printed file, longer than the JSON written back.
            File.WriteAllText(Path.Combine(bundles, "DataVersion.json"), "{\n  \"version\": 10\n}\n");
            Assert.True(AlmeliaUtility.IncreaseDataVersionFile());
            // An exact match against the shorter compact text shows the file was fully replaced,
            // with nothing left over from the longer original.
            Assert.Equal("{\"version\":11}", File.ReadAllText(Path.Combine(bundles, "DataVersion.json")));
        }
        finally
        {
            // Restored in finally so later tests don't run in the temporary folder, even after a
            // failed assert.
            Directory.SetCurrentDirectory(before);
        }
    }
}
