/*
 * Test-scene panel that fills its entity dropdown once global game data is prepared. It turns
 * button clicks into calls on EntityIntegrationTest.Instance: spawn the chosen unit for the chosen
 * player slot at the typed coordinates, destroy it, or switch the named behaviour on or off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EntityIntegrationTestUI : MonoBehaviour
{
    public event Action OnSpawnUnitClicked = () => { };
    private static EntityIntegrationTestUI _instance;

    public Dropdown DropDownEntity;
    public Dropdown DropDowmBehaviour;
    public Dropdown DropDownPlayerToSpawnFor;

    public InputField PosX;
    public InputField PosY;
    public InputField PosZ;

    public static EntityIntegrationTestUI Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Awake sets the instance, so other components can read Instance from their Start onward.
    /// </summary>
    private void Awake()
    {
        _instance = this;
    }

    private void Start()
    {
        StartCoroutine(GlobalAppData.instance.PrepareGameData(
                OnDataReady
            ));
    }

    /// <summary>
    /// Adds each unit's uniqueID to the entity dropdown, in the order of
    /// GlobalAppData.instance.units.
    /// </summary>
    private void OnDataReady(bool success)
    {
        List<string> unitIdList = new List<string>();

        foreach (var unit in GlobalAppData.instance.units)
        {
            unitIdList.Add(unit.uniqueID);
        }

        DropDownEntity.AddOptions(unitIdList);
    }

    public void HandleSpawnUnitClicked()
    {
        // Listeners are notified before any parsing, so they still run if a field below fails to
        // parse.
        OnSpawnUnitClicked();
        string unitId = DropDownEntity.captionText.text;

        string playerCaption = DropDownPlayerToSpawnFor.captionText.text;
        // The caption must match a PlayerSlot member name exactly, otherwise Enum.Parse throws.
        var playerSlot = (PlayerSlot)Enum.Parse(typeof(PlayerSlot), playerCaption);

        // int.Parse throws on empty or non-integer text such as 1.5.
        int x = int.Parse(PosX.text);
        int y = int.Parse(PosY.text);
        int z = int.Parse(PosZ.text);
        var pos = new Vector3(x, y, z);

        EntityIntegrationTest.Instance.SpawnUnit(unitId, playerSlot, pos);
    }

    public void HandleDestroyUnitClicked()
    {
        EntityIntegrationTest.Instance.DestroyLoadedUnit();
    }

    public void HandleActivateBehaviourClicked()
    {
        string behaviourName = DropDowmBehaviour.captionText.text;
        EntityIntegrationTest.Instance.SetBehaviourActivation(behaviourName, true);
    }

    public void HandleDeactivateBehaviourClicked()
    {
        string behaviourName = DropDowmBehaviour.captionText.text;
        EntityIntegrationTest.Instance.SetBehaviourActivation(behaviourName, false);
    }
}
