/*
 * Floating health bar for one entity, built on FillBar. SetupForEntity subscribes to the entity
 * model's health, position and destroy events, sizes the bar from max health, colours it by owner,
 * marks hero units with a stage icon and places it. After that the fill follows health changes,
 * and the position is refreshed every frame while active as well as on position events. When the
 * entity is destroyed the bar may remove itself through IngameUI.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class HealthBar : FillBar
{
	private Entity EntityBelongingTo;

	[SerializeField]
	private List<Image> ImgHeroUnitIconsPerStage = null;

	[SerializeField]
	private Image healthbar = null;

	[SerializeField]
	private Image healthbarBG = null;

	[SerializeField]
	private Text TxtHPs = null;

	[SerializeField]
	private Text TxtLevel = null;

	[SerializeField]
	private float absoluteHeight;

	[SerializeField]
	private float relativeWidth;

	[SerializeField]
	private float minimumWidth;

	/// <summary>
	/// Decides whether HandleEntityDestroyed removes the bar through IngameUI or leaves it in
	/// place.
	/// </summary>
	private HPBarDestroyType DestroyType;
	private RectTransform ThisRectTrans;
	private RectTransform ParentRectTrans;

	public Entity ObservedEntity;

	void Update()
	{
		UpdatePosition();
	}

	public void SetupForEntity(Entity entity, HPBarDestroyType destroyType, bool showHPText = false)
	{
		ObservedEntity = entity;
		EntityBelongingTo = entity;
		entity.Model.OnCurrentHealthChanged += UpdateFillForEntity;
		entity.Model.OnPositionChanged += UpdatePosition;
		entity.Model.OnDestroyed += HandleEntityDestroyed;

		UpdateFillForEntity();
		UpdateColor(entity.Model.PlayerSlotBelongingTo);

		DestroyType = destroyType;

		transform.localScale = new Vector3(1, 1, 1);
		// Width grows with max health: minimumWidth 40, relativeWidth 10 and MaxHealth 2000 give
		// 40 + 2000 * 10 / 1000 = 60, while the height stays fixed.
		transform.GetComponent<RectTransform>().sizeDelta = new Vector2(minimumWidth + entity.Model.MaxHealth * relativeWidth / 1000f, absoluteHeight);
		TxtHPs.gameObject.SetActive(showHPText);

		TxtLevel.text = entity.Model.EntityConfig.Level.ToString();

		// Cached for UpdatePosition, which scales viewport coordinates by the parent's rect size.
		ParentRectTrans = transform.parent as RectTransform;
		ThisRectTrans = (RectTransform)transform;

		Player owner = Level.Instance.GetPlayerForSlot(entity.Model.PlayerSlotBelongingTo);
		if (owner != null)
		{
			if (owner.HeroMechanic.StringEqualsAnyHeroUnitId(entity.EntityId))
			{
				// The position of the entity id in HeroUnitIdsPerStage selects which stage icon is
				// shown, so ImgHeroUnitIconsPerStage needs at least as many entries as that list.
				int foundIndex = owner.HeroMechanic.HeroUnitIdsPerStage.FindIndex(x => x == entity.EntityId);
				ImgHeroUnitIconsPerStage[foundIndex].gameObject.SetActive(true);
			}
		}

		UpdatePosition();
	}

	public void UpdateColor(PlayerSlot currentSlot)
	{
		// Red is the default for any slot that is neither the local faction (green) nor neutral
		// (yellow).
		Color color = Color.red;

		if (currentSlot == GameManager.Instance.PlayerFaction)
			color = Color.green;
		else if (currentSlot == PlayerSlot.Neutral)
			color = Color.yellow;

		healthbar.color = color;
		// The background reuses the same hue at 40% opacity.
		color.a = .4f;
		healthbarBG.color = color;
	}

	void UpdateHealthBarVisibility(bool newState)
	{
		gameObject.SetActive(newState);
	}

	void UpdateFillForEntity()
	{
		MaxValue = EntityBelongingTo.Model.MaxHealth;
		// CurrentHealth is converted with AsFloat for the fill ratio, while the label uses its own
		// ToString.
		CurrentValue = EntityBelongingTo.Model.CurrentHealth.AsFloat();
		TxtHPs.text = EntityBelongingTo.Model.CurrentHealth.ToString();

		UpdateFill();
	}

	void HandleEntityDestroyed(Entity ignoredEntity)
	{
		// Unsubscribing here keeps this handler from running again for the same entity.
		ignoredEntity.Model.OnDestroyed -= HandleEntityDestroyed;

		// When the HP Bar is dynamic and should be removed when the corresponding entity is removed
		if (DestroyType == HPBarDestroyType.Remove)
			IngameUI.Instance.RemoveHealthBar(this);
	}

	public void UpdatePosition()
	{
		Vector2 viewportPoint = Camera.main.WorldToViewportPoint(EntityBelongingTo.transform.position);

		// Clamping to 0.005..0.98 keeps the bar inside the visible area when the entity is off
		// screen, e.g. a viewport x of 1.3 becomes 0.98.
		viewportPoint.x = Mathf.Clamp(viewportPoint.x, 0.005f, 0.98f);
		viewportPoint.y = Mathf.Clamp(viewportPoint.y, 0.005f, 0.98f);

		// Viewport fractions become parent-rect units before Offset is added, e.g. x 0.5 on an
		// 800-wide parent gives 400.
		viewportPoint.x *= ParentRectTrans.rect.width;
		viewportPoint.y *= ParentRectTrans.rect.height;

		viewportPoint += Offset;

		ThisRectTrans.anchoredPosition = viewportPoint;
	}
}
