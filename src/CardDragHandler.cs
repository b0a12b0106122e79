/*
 * Moves a UI card with the pointer and shrinks it as it travels, flagging when it has gone far
 * enough to count as leaving the deck. InputHandler drag events drive it: the start event stores
 * the pointer origin, each drag event moves and rescales the registered card, and the stop event
 * snaps it back. A card is only moved after RegisterDragCardObj names it. Other code reaches the
 * one instance through Instance.
 */
using System;
using UnityEngine;

public class CardDragHandler : MonoBehaviour
{
	public float CardDragScaleFalloff = 175f;

	/// <summary>
	/// Set in Awake, so the last instance to wake is the one Instance returns.
	/// </summary>
	private static CardDragHandler _instance;

	private GameObject TargetCardObj;

	private Vector3 StartDragMousePos;

	private Vector2 DraggedObjStartingPos;

	public event Action OnStartDraggingCard = delegate
	{
	};

	private DragDistanceType DragDistanceType;

	public static CardDragHandler Instance => _instance;

	private RectTransform TargetCardRectTransform => TargetCardObj.transform as RectTransform;

	public bool DraggedCardLeftDeck
	{
		get;
		set;
	}

	public bool IsCurrentlyDragging => TargetCardObj != null;

	private void Awake()
	{
		_instance = this;
	}

	private void Start()
	{
		if (InputHandler.Instance != null)
		{
			InputHandler.Instance.OnStartDragging += HandleStartDraggingCard;
			InputHandler.Instance.OnDragging += HandleDraggingCard;
			InputHandler.Instance.OnStopDragging += HandleStopDragging;
		}
	}

	public void RegisterDragCardObj(GameObject obj, DragDistanceType dragDistType)
	{
		TargetCardObj = obj;
		DragDistanceType = dragDistType;
		// Remembered so that HandleStopDragging can return the card to where it started.
		DraggedObjStartingPos = TargetCardRectTransform.anchoredPosition;
		this.OnStartDraggingCard();
	}

	private void HandleDraggingCard(Vector3 mousePos)
	{
		if (!(TargetCardObj == null))
		{
			float falloff = CardDragScaleFalloff;
			if (DragDistanceType == DragDistanceType.Short)
			{
				// Short drags shrink the card twice as fast: with the default 175 it vanishes
				// after 87.5 canvas units instead of 175.
				falloff /= 2f;
			}
			Vector3 viewportPos = Camera.main.ScreenToViewportPoint(mousePos);
			float scaleFactor = IngameUI.Instance.Canvas.scaleFactor;
			// Dividing by the canvas scale factor turns screen pixels into the units used by the
			// card's anchored position.
			Vector3 dragDelta = (mousePos - StartDragMousePos) / scaleFactor;
			TargetCardRectTransform.anchoredPosition = DraggedObjStartingPos + new Vector2(dragDelta.x, dragDelta.y);
			// Scale falls in a straight line with distance: 87.5 units with falloff 175 gives 0.5,
			// and any distance at or past the falloff clamps to 0.
			float scale = Mathf.Clamp01(1f - dragDelta.magnitude / falloff);
			TargetCardRectTransform.localScale = new Vector3(scale, scale, scale);
			// True only while the card is fully shrunk; dragging back toward the start sets it
			// false again.
			DraggedCardLeftDeck = (scale == 0f);
		}
	}

	private void HandleStartDraggingCard(Vector3 mousePos)
	{
		StartDragMousePos = mousePos;
	}

	/// <summary>
	/// Puts the registered card back and clears it; a drag with no registered card is ignored.
	/// </summary>
	private void HandleStopDragging(Vector3 ignoredObj)
	{
		if (TargetCardObj == null)
		{
			return;
		}
		TargetCardRectTransform.localScale = new Vector3(1f, 1f, 1f);
		TargetCardRectTransform.anchoredPosition = DraggedObjStartingPos;
		// Clearing the target ends the drag: IsCurrentlyDragging turns false and later drag events
		// leave the card alone.
		TargetCardObj = null;
	}
}
