/*
 * Each frame while a card is being dragged, moves a drop-handle object to the world point under
 * the mouse, reached through the static instance set in Awake. The point comes from a 3D raycast,
 * may be snapped to a grid, and is then pulled into the nearest drop zone the player's faction may
 * use unless a spell is held. SetupDropHandle sizes the handle and decides whether overlaps with
 * Building or Landmarks layers stop it moving. SetDragging raises the start or stop drag event
 * with the screen mouse position.
 */
using System;
using System.Linq;
using TrueSync;
using UnityEngine;

public partial class InputHandler : MonoBehaviour
{

    public static InputHandler _instance;

    public float CameraDistance = 0;

    public event Action <Vector3> OnStartDragging = (Vector3 mousePos) => { };
    public bool IsDragging;
    private Vector3 StartDragPos;
    public Vector3 DeltaDrag { get; set; }
    private Vector3 DragPosLastFrame;
    private Vector3 CurrentDragPos { get { return Input.mousePosition; } }
    /// <summary>
    /// Start minus current, so dragging the mouse right yields a negative x.
    /// </summary>
    public Vector3 TotalDrag { get { return this.StartDragPos - this.CurrentDragPos; } }
    public float DragMinDistance = 20.0f;
    private bool IsRegisteredForDrag = false;
    public bool IsMapDragging = false;

    public event Action<Vector3> OnDragging = (Vector3 mousePos) => { };
    public event Action<Vector3> OnStopDragging = (Vector3 mousePos) => { };
    public event Action<TSVector> OnClicked = (TSVector clickPosInWorld) => { };
    public event Action<KeyCode> OnKeyDown = (KeyCode kcode) => { };

    public GameObject UnitDropHandle;
    private Rigidbody2D UnitDropHandleRigBody = null;
    public bool UseGrid;
    public float GridSize;

    private bool CheckLayersOnDrop;
    public LayerMask LayerMask;

    public static InputHandler Instance
    {
        get
        {
            return _instance;
        }
    }

    // Use this for initialization
    void Awake()
    {
        _instance = this;
        UnitDropHandleRigBody = this.UnitDropHandle.GetComponent<Rigidbody2D>();
    }

    void Start()
    {
        CardDragHandler.Instance.OnStartDraggingCard += HandleCardDraggerStartedDragging;
    }

    /// <summary>
    /// A card drag taking over clears both map-drag flags.
    /// </summary>
    void HandleCardDraggerStartedDragging()
    {
        this.IsMapDragging = false;
        this.IsRegisteredForDrag = false;
    }


    // Update is called once per frame
    void Update()
    {
        TestForInput();
        UpdateDropHandle();
    }

    public void UpdateDropHandle()
    {
        // Without an active card drag the handle stays where it was left.
        if (!CardDragHandler.Instance.IsCurrentlyDragging)
        {
            return;
        }

        Vector3 mouseWorldPos = GetMouseWorldPos();
        if (UseGrid)
        {
            mouseWorldPos = GetTiledMousePosFromPos(mouseWorldPos);
        }

        // Spells skip the clamp, so they can be placed anywhere the raycast reaches.
        if (!Level.Instance.PlayerIsHoldingSpell)
            mouseWorldPos = GetClosestPosInAllowedDropZones(mouseWorldPos);


               // The box is centred on the final position with the handle's own scale as its size
               // and no rotation.
               var aoeResults = Physics2D.OverlapBoxAll(mouseWorldPos, UnitDropHandle.transform.localScale, 0);

        bool foundBuilding = false;
        bool foundLandmark = false;
        if (CheckLayersOnDrop)
        {
            
            foreach (var item in aoeResults)
            {
                if (item.gameObject.layer == LayerMask.NameToLayer("Building")) {
                    foundBuilding = true;

                }
                if (item.gameObject.layer == LayerMask.NameToLayer("Landmarks")) {
                    foundLandmark = true;

                }
            }

        }

        // If any overlap was found the handle keeps its previous position; with layer checks off
        // it always follows.
        if (!foundBuilding && !foundLandmark) {

            this.UnitDropHandle.transform.position = mouseWorldPos.ToVector2();

        }



    }

    /// <summary>
    /// Returns pos itself when it lies inside a zone's bounds, else the nearest bounds point, e.g.
    /// bounds x 0..10 and pos x 12 give x 10 at distance 2. With no allowed zones it returns
    /// Vector3.zero.
    /// </summary>
    private Vector3 GetClosestPosInAllowedDropZones(Vector3 pos)
    {
        var slot = GameManager.Instance.PlayerFaction;
        var allowedZones = Level.Instance.DropZones.FindAll(m => m.PlayersAllowedToDrop.Contains(slot));
        Vector3 closestPos = Vector3.zero;
        float closestDistance = Mathf.Infinity;
        for (int i = 0; i < allowedZones.Count; i++)
        {
            var item = allowedZones[i];
            // Bounds are the collider's axis-aligned box, so non-rectangular zones are treated as
            // their enclosing rectangle.
            Vector3 closestPoint = item.Collider.bounds.ClosestPoint(pos);
            if (item.Collider.bounds.Contains(pos))
            {
                closestPoint = pos;
            }

            Vector3 delta = (closestPoint - pos);
            var distance = delta.magnitude;
            if (distance < closestDistance)
            {
                closestPos = closestPoint;
                closestDistance = distance;
            }
        }
        return closestPos;
    }

    public void SetDragging(bool setTo)
    {
        this.IsDragging = setTo;
        if (setTo)
        {
            this.OnStartDragging(Input.mousePosition);
        }
        else
        {
            this.OnStopDragging(Input.mousePosition);
        }
    }

    public Vector3 GetTiledMousePosFromPos(Vector3 pos)
    {
        // The int cast truncates toward zero: with GridSize 2, x 3.5 gives 2 and x -3.5 gives -2,
        // so snapping always moves toward the origin.
        int xAmount = (int)(pos.x / GridSize);
        int yAmount = (int)(pos.y / GridSize);
        int zAmount = (int)(pos.z / GridSize);

        Vector3 tiledMousePos = new Vector3(xAmount * GridSize, yAmount * GridSize, zAmount * GridSize);
        return tiledMousePos;
    }

    public Vector3 GetMouseWorldPos()
    {


        Vector3 mouseWorldPos = new Vector3(0f, 0f, 0f);

        Ray ray = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        // On a miss within 1000 units, x and y stay at zero.
        if (Physics.Raycast(ray, out hit, 1000, this.LayerMask))
        {
            mouseWorldPos = hit.point;
        }


        // Forced to 0.1 whatever was hit, keeping the handle in one plane.
        mouseWorldPos.z = 0.1f;
        return mouseWorldPos;
    }


    public void SetupDropHandle(float size, UnitType unitTypeToSetupFor)
    {
        this.UnitDropHandle.transform.localScale = new Vector3(size, size, size);
        // Only Ground and Building units are blocked by overlapping buildings or landmarks.
        if (unitTypeToSetupFor == UnitType.Ground || unitTypeToSetupFor == UnitType.Building)
        {
            this.CheckLayersOnDrop = true;
        }
        else
        {
            this.CheckLayersOnDrop = false;
        }
    }

}
