using UnityEngine;
using TrueSync;
using UnityEngine.UI;

public class DeployTimer : MonoBehaviour
{

    public WarzoneImage FillSprite; //only that image is being used right now
    
    #region Observed Entity and Slot

    
    public Entity ObservedEntity;

    #endregion

    #region Offset

    public Vector2 Offset = new Vector2(0, 0);
    #endregion

    //Store the total deploy time so we can show a portion.
    private FP TotalDeployTime;

    /// <summary>
    /// The fill starts from the configured total deploy time and then follows OnDeployTimeChanged.
    /// On OnDeployFinished the timer asks IngameUI to remove it.
    /// </summary>
    public void SetupForEntity(Entity entity)
    {
        //setting up observed entity
        ObservedEntity = entity;
        
        //Set the total deploy time
        TotalDeployTime = entity.Model.EntityConfig.DeployTime;

        //updating fill
        UpdateFill(TotalDeployTime);

        //subscribing events
        entity.Model.OnDeployTimeChanged += UpdateFill;
        entity.Model.OnDeployFinished += HandleDeployFinished;

        //updating position
        UpdatePosition(entity);
    }

    private void HandleDeployFinished()
    {
        IngameUI.Instance.RemoveDeployTimer(this);
    }

    private void Update()
    {
        UpdatePosition(ObservedEntity);
    }


    private void UpdateFill(FP currentDeployTime)
    {
        // Fill is 1 minus remaining over total; for example, 3 of 4 seconds left gives 0.25.
        FP currentRatio = currentDeployTime / TotalDeployTime;
        FillSprite.fillAmount = (FP.One - currentRatio).AsFloat();
    }

    public void UpdatePosition(Entity entity)
    {
        // The viewport point (0 to 1) becomes both anchors, so the element tracks the entity on
        // screen, and Offset shifts it from that anchor.
        Vector2 WorldObject_ScreenPosition = Camera.main.WorldToViewportPoint(entity.transform.position);

        RectTransform UI_Element = (RectTransform)this.transform;

        UI_Element.anchorMin = UI_Element.anchorMax = WorldObject_ScreenPosition;
        UI_Element.anchoredPosition = Offset;

    }
}
