/*
 * Horizontal menu pager: screens sit 1000 units apart, and moving this object's local x to -index
 * * 1000 shows a screen. Footer buttons and drag gestures both call OnNavigationButtonPressed,
 * which starts an eased slide that Update runs over animTime. When the index changed, the slide
 * ends by asking UIManager to reinitialise the screen. Drag navigation keeps indices from -2 to 2,
 * and footer button j matches screen j - 2.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MenuScreenScrollManager : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    // 1000 Units away from 0,0
    const float screenAnchorDistance = 1000;
    [SerializeField]
    float animTime = 0.5f;

    [SerializeField]
    int startingScreenIndex = 0;

    [SerializeField]
    float percentageTrigger = 20f;

    int currentScreenIndex;
    int newScreenIndex;

    bool bAnimating;

    [SerializeField]
    AnimationCurve screenAnimCurve;

    float LerpVal = 0;

    Vector3 startPos;
    Vector3 endPos;

    float dragStartX;
    float dragEndX;

    bool bIncrementFastSwipeTimer = false;
    bool bFastSwipe = false;
    int fastSwipeCounter = 0;
    [SerializeField]
    int fastSwipeFrameCount = 30;

    [SerializeField]
    ScreenHandlerBase[] screens;

    [SerializeField] FooterButtonHandler[] footerButtons;

    float distanceUntilDraggingStarts;
    float dragDistance = 0;
    bool activateDragging = false;
    bool bBlockScreenInitialise = false;

    void Awake()
    {
        // Integer division: a 1080 px wide screen needs more than 54 px of drag before the content
        // moves.
        distanceUntilDraggingStarts = Screen.width / 20;
    }

    public void InitialiseFooterButton()
    {
        for (int j = 0; j < footerButtons.Length; j++)
        {
            // Highlights only the footer button for the current index, e.g. index -1 lights button
            // 1.
            if (j != currentScreenIndex + 2)
            {
                footerButtons[j].SetAnimator(false);
            }
            else
                footerButtons[j].SetAnimator(true);
        }
    }

    public void OnNavigationButtonPressed(int index)
    {
        newScreenIndex = index;
        TransitionToNewScreen();
        InitialiseFooterButton();
    }

    void TransitionToNewScreen()
    {
        // For example, index 2 targets local x -2000.
        float anchorOffset = newScreenIndex * screenAnchorDistance;
       
        startPos = this.gameObject.transform.localPosition;
        LerpVal = 0;

        endPos = new Vector3(-anchorOffset, 0, 0);

		// Sliding back to the same screen must not reinitialise it.
		bBlockScreenInitialise = currentScreenIndex == newScreenIndex ? true : false;

		// The index changes at the start of the slide, so a drag made during it is judged from the
		// target screen.
		currentScreenIndex = newScreenIndex;
        bAnimating = true;


    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            dragStartX = eventData.pointerCurrentRaycast.screenPosition.x;
            dragDistance = 0;
            // The threshold check restarts for each drag.
            activateDragging = false;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        dragEndX = eventData.pointerCurrentRaycast.screenPosition.x;

        // Swipes shorter than 30% of the screen width snap back to the current screen.
        if (Mathf.Abs(dragStartX - dragEndX) < Screen.width * 0.3f)
        {
            OnNavigationButtonPressed(currentScreenIndex);
        }
        else
        {
            // Dragging left moves to the next higher index and dragging right to the lower one,
            // held within -2..2.
            if (dragEndX < dragStartX)
            {
                if (currentScreenIndex == 2)
                {
                    OnNavigationButtonPressed(currentScreenIndex);
                }
                else
                    OnNavigationButtonPressed(currentScreenIndex + 1);
            }
            else if (dragEndX > dragStartX)
            {
                if (currentScreenIndex == -2)
                {
                    OnNavigationButtonPressed(currentScreenIndex);
                }
                else
                    OnNavigationButtonPressed(currentScreenIndex - 1);
            }
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Horizontal Movement
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                if(!activateDragging)
                {
                    // Until the threshold is passed the content stays still, so small movements
                    // during a tap don't shift the pages.
                    dragDistance += eventData.delta.x;

                    if(Mathf.Abs(dragDistance) > distanceUntilDraggingStarts)
                    {
                        activateDragging = true;
                    }
                }
                else
                {
                    // Past the threshold, the content follows the pointer one to one.
                    this.gameObject.transform.localPosition += new Vector3(eventData.delta.x, 0, 0);
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (bAnimating)
        {
            // LerpVal runs from 0 to 1 over animTime seconds, and the curve shapes the ease
            // between start and end.
            LerpVal += Time.deltaTime / animTime;
            LerpVal = Mathf.Clamp01(LerpVal);

            float value = screenAnimCurve.Evaluate(LerpVal);
            this.gameObject.transform.localPosition = Vector3.Lerp(startPos, endPos, value);

            if (LerpVal >= 1)
            {
                // Snaps exactly to endPos at the end so the page lands on its anchor.
                this.gameObject.transform.localPosition = endPos;
                if(!bBlockScreenInitialise)
                    UIManager.instance.ReinitialiseScreen(currentScreenIndex);
                LerpVal = 0;
                bAnimating = false;
            }
        }

        if (bIncrementFastSwipeTimer)
        {
            fastSwipeCounter++;
        }
    }
}
