using System;
using TrueSync;
using UnityEngine;

/// <summary>
/// Reads the pointer (mouse button 0, which touches also drive) and the keys once per frame and
/// turns them into InputHandler's events:
/// - a card drag (started by SetDragging(true)) reports the pointer every frame through
///   OnDragging and ends with SetDragging(false) when the pointer is released;
/// - a press on the battlefield that moves at least DragMinDistance pixels becomes a map drag:
///   IsMapDragging is set and DeltaDrag holds the pointer's movement of this frame (last position
///   minus current, like TotalDrag) until the release;
/// - a press released before it became a map drag is a click: OnClicked gets the world position
///   under the pointer;
/// - every key pressed down this frame is reported through OnKeyDown.
/// </summary>
public partial class InputHandler
{
    private const int PointerButton = 0;

    private static readonly KeyCode[] AllKeyCodes = (KeyCode[])Enum.GetValues(typeof(KeyCode));

    private void TestForInput()
    {
        TestForPointer();
        TestForKeys();
    }

    private void TestForPointer()
    {
        DeltaDrag = Vector3.zero;

        // A press that starts while a card is dragged belongs to that drag, not to the map.
        if (Input.GetMouseButtonDown(PointerButton) && !IsDragging)
        {
            StartDragPos = CurrentDragPos;
            DragPosLastFrame = CurrentDragPos;
            IsRegisteredForDrag = true;
            IsMapDragging = false;
        }

        if (IsDragging)
        {
            OnDragging(CurrentDragPos);
        }
        else if (IsRegisteredForDrag && Input.GetMouseButton(PointerButton))
        {
            if (!IsMapDragging && TotalDrag.magnitude >= DragMinDistance)
            {
                IsMapDragging = true;
            }
            if (IsMapDragging)
            {
                DeltaDrag = DragPosLastFrame - CurrentDragPos;
            }
            DragPosLastFrame = CurrentDragPos;
        }

        if (Input.GetMouseButtonUp(PointerButton))
        {
            if (IsDragging)
            {
                SetDragging(false);
            }
            else if (IsRegisteredForDrag && !IsMapDragging)
            {
                Vector3 worldPos = GetMouseWorldPos();
                OnClicked(new TSVector(worldPos.x, worldPos.y, worldPos.z));
            }
            IsRegisteredForDrag = false;
            IsMapDragging = false;
        }
    }

    private void TestForKeys()
    {
        foreach (KeyCode key in AllKeyCodes)
        {
            if (Input.GetKeyDown(key))
            {
                OnKeyDown(key);
            }
        }
    }
}
