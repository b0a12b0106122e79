using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The materials one renderer of an entity gets for each MaterialTarget
/// (EntityModel.SetupMaterialForTargetSlot).
/// </summary>
[System.Serializable]
public class MaterialsForRendererDefintion
{
    public Renderer TargetRenderer;
    public List<MaterialsForPlayer> MaterialsPerPlayer;

    [System.Serializable]
    public class MaterialsForPlayer
    {
        public MaterialTarget PlayerId;
        public List<Material> Materials;
    }
}
