/*
 * Moves the map camera along the line between the first two CameraPositions by vertical drag, but
 * only after the intro animator's AnimatorFinished behaviour signals and the animator is switched
 * off. Each frame the drag moves a normalized position kept between 0 and 1, the camera is placed
 * at its start minus that fraction of the path, OnDeltaMapCamChange receives the movement, and the
 * per-player entity cameras get the same offset with x mirrored for Player2. Instance is set in
 * Awake, so the last controller to wake wins.
 */
using System.Collections.Generic;
using UnityEngine;

public class InGameCameraController : MonoBehaviour
{
    public List<Vector3> EntityCamerasStartPos;
    public List<Camera> EntityCamerasForPlayers;
    public Vector3 ThisCamStartPos;

    public List<Transform> CameraPositions;

    /// <summary>
    /// Runs from CameraPositions[1] to CameraPositions[0]; with fewer than two points it is zero
    /// and dragging moves nothing.
    /// </summary>
    public Vector3 TravelTotalPath
    {
        get
        {
            if (CameraPositions.Count > 1)
            {
                return (CameraPositions[0].position - CameraPositions[1].position);
            }
            else
            {
                return Vector3.zero;
            }
        }
    }

    public Vector3 TravelVector
    {
        get
        {
            if (CameraPositions.Count > 1)
            {
                return (CameraPositions[0].position - CameraPositions[1].position).normalized;
            }
            else
            {
                return Vector3.zero;
            }
        }
    }

    public Animator MainAnimator;
    public static InGameCameraController Instance;

    private bool InAnimationFinished;
    public float CurrentCamPosNormalized;
    public float PosChangeFactor = 0.001f;


    public event System.Action<Vector3> OnDeltaMapCamChange = delegate (Vector3 deltaPosChange) { };

    public void Awake()
    {
        Instance = this;
    }

    public void Start () {
        
        EntityCamerasStartPos = new List<Vector3>();
        // EntityCamerasStartPos gets two entries, and Update indexes EntityCamerasForPlayers by
        // that count, so at least two cameras must be assigned.
        EntityCamerasStartPos.Add(CameraPositions[0].transform.position);

        Vector3 secondPlayerPosition = CameraPositions[0].transform.position;
        // The second player's start mirrors the first in x and y, e.g. (3, 5, -10) becomes (-3,
        // -5, -10).
        secondPlayerPosition.x *= -1;
        secondPlayerPosition.y *= -1;
        EntityCamerasStartPos.Add(secondPlayerPosition);

        ThisCamStartPos = CameraPositions[0].transform.position;

        MainAnimator.GetBehaviour<AnimatorFinished>().OnStateEntered += HandleAnimatorFinished;
    }

    private void HandleAnimatorFinished()
    {
        InAnimationFinished = true;
        MainAnimator.enabled = false;
    }

   

    void Update ()
    {
        if (!InAnimationFinished)
            return;

        if (InputHandler.Instance != null)
        {
            float deltaPosChange = 0f;
            if (InputHandler.Instance.IsMapDragging)
            {
                // A drag of 200 in y with the default factor 0.001 moves the position by 0.2.
                deltaPosChange = InputHandler.Instance.DeltaDrag.y * PosChangeFactor;

                CurrentCamPosNormalized += deltaPosChange;
                CurrentCamPosNormalized = Mathf.Clamp01(CurrentCamPosNormalized);
            }


            // At 0 the camera sits at ThisCamStartPos, which is CameraPositions[0]; at 1 it lands
            // on CameraPositions[1].
            Vector3 posAddByDrag = CurrentCamPosNormalized * TravelTotalPath;

            Vector3 posBeforeChange = transform.position;
            transform.position = ThisCamStartPos - posAddByDrag;
            Vector3 posAfterChange = transform.position;

            // This is before minus after, the opposite of the camera's movement, and the event
            // fires every frame, often with a zero vector.
            Vector3 deltaPosChanged = posBeforeChange - posAfterChange;
            OnDeltaMapCamChange(deltaPosChanged);


            int reverseFactor = 1;
            if (GameManager.Instance != null)
            {
                // With no GameManager the factor stays 1; for Player2 only the x part of the
                // offset is negated.
                reverseFactor = GameManager.Instance.PlayerFaction == PlayerSlot.Player2 ? -1 : 1;
            }

            posAddByDrag.x *= reverseFactor;


            for (int i = 0; i < EntityCamerasStartPos.Count; i++)
            {
                EntityCamerasForPlayers[i].transform.position = EntityCamerasStartPos[i] - posAddByDrag;
            }
        }
	}
}
