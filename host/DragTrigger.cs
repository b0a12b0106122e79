// Plays the part of Unity's EventTrigger with a begin-drag entry: a drag that starts on this object calls what the
// scene wired (a card or the hero unit picked up from the hand).
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class DragTrigger : MonoBehaviour, IBeginDragHandler {
    public Action OnBeginDragging;

    public void OnBeginDrag(PointerEventData eventData) {
        OnBeginDragging();
    }
}
