using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// Jobs 21 to 23: the entity test scene, the data-table upload, the data version file.
public class ToolTests
{
    [Fact]
    public void EntityTestSceneSpawnsAUnitSwitchesItsMovingOffAndOnAndDestroysIt()
    {
        GameHost host = TestGame.Start(TestGame.NewStateFolder(), "entity-test");
        host.Wait(3);
        host.Execute("scene " + ToolScenes.EntityTest);
        host.Frame();
        Assert.True(host.Select("Entity", "ud_1_01"));
        Assert.True(host.Select("Entity", "TestTank"));
        host.Select("Player", "Player2");
        host.Type("PosY", "-8");
        Assert.True(host.Click("Spawn"));

        Entity tank = EntityIntegrationTest.Instance.TestedEntity;
        Assert.Equal(PlayerSlot.Player2, tank.Model.PlayerSlotBelongingTo);
        Assert.Equal(-8f, tank.transform.position.y);
        host.Wait(3);
        Assert.Equal(EntityActionState.Moving, tank.Model.CurrentActionState);
        float y = tank.transform.position.y;
        Assert.True(y > -8f);

        host.Select("Behaviour", "MoveAlongPath");
        host.Click("Deactivate");
        y = tank.transform.position.y;
        host.Wait(1);
        Assert.Equal(y, tank.transform.position.y);
        host.Click("Activate");
        host.Wait(1);
        Assert.True(tank.transform.position.y > y);

        host.Click("Destroy");
        Assert.True(EntityIntegrationTest.Instance.TestedEntity == null);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Entity>());
    }

    [Fact]
    public void EntityTestSceneRefusesAnUnknownId()
    {
        GameHost host = TestGame.Start(TestGame.NewStateFolder(), "entity-test-unknown");
        host.Wait(3);
        host.Execute("scene " + ToolScenes.EntityTest);

        Assert.Throws<ArgumentException>(() => EntityIntegrationTest.Instance.SpawnUnit("NoSuchUnit", PlayerSlot.Player1, Vector3.zero));
        host.Frame();
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Entity>());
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

        JObject tables = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(state, "backend.json")))["dataTables"];
        Assert.Equal(new[] { "CommanderData", "GlobalVariables", "arenaData", "boxStore", "playerLevelConfig", "unitData" },
            tables.Properties().Select(p => p.Name).OrderBy(n => n, StringComparer.Ordinal));
        JArray units = JArray.Parse(File.ReadAllText(Path.Combine(Application.dataPath, "DataTable", "unitData.json")));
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
        Directory.SetCurrentDirectory(folder);
        try {
            int version = 0;
            Assert.True(AlmeliaUtility.LoadDataVersionFile(ref version));
            Assert.Equal(9, version);

            Assert.True(AlmeliaUtility.IncreaseDataVersionFile());
            AlmeliaUtility.LoadDataVersionFile(ref version);
            Assert.Equal(10, version);
        } finally {
            Directory.SetCurrentDirectory(before);
        }
    }
}
