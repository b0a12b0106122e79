/*
 * Shows a floating energy-cost number at a world position. Setup stores the spawn point, places
 * the label, shows the player elements, ties self-destruction to the animator's finish behaviour
 * and follows map camera moves. Play then picks the animation by owner, and OnDestroy removes the
 * camera subscription.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnergyCostsElement : MonoBehaviour {
    public GameObject PlayerElements;

    public Text TxtCostPlayer;

    public Animator Animator;

    public Vector2 Offset;
    private Vector2 SpawnPos;

    public void Setup(Vector2 pos, int value) {
        SpawnPos = pos;
        UpdatePosition(SpawnPos);
        TxtCostPlayer.text = value.ToString();

        PlayerElements.SetActive(true);

        // Destroys the whole element once the animator enters the state carrying AnimatorFinished,
        // so the animation decides how long it lives.
        Animator.GetBehaviour<AnimatorFinished>().OnStateEntered += () => {
            Destroy(gameObject);
        };

        // Update on map cam changes
        InGameCameraController.Instance.OnDeltaMapCamChange += UpdatePosForDeltaChange;
    }

    void UpdatePosForDeltaChange(Vector3 deltaChange) {
        // The camera reports a delta, and subtracting it from the stored spawn point gives the
        // position shown, e.g. spawn (5,3) with delta (1,0) uses (4,3).
        UpdatePosition(SpawnPos - deltaChange.ToVector2());
    }

    public void Play(PlayerSlot slot) {
        if (slot == GameManager.Instance.PlayerFaction) {
            Animator.SetTrigger("PlayPlayer1");
        } else {
            Animator.SetTrigger("PlayPlayer2");
        }

    }
    

    void Update() {
        
    }

    public void UpdatePosition(Vector2 pos) {
        Vector2 screenP = RectTransformUtility.WorldToScreenPoint(Camera.main,pos);
        Vector2 viewportPoint = Camera.main.WorldToViewportPoint(pos);
        Vector2 screenPoint = Camera.main.WorldToScreenPoint(pos);

        RectTransform tf = this.transform as RectTransform;

        // Pins both anchors to the viewport point (0..1 on each axis) so the element tracks that
        // spot at any canvas size; Offset then shifts it from the anchor.
        tf.anchorMin = tf.anchorMax = viewportPoint;
        tf.anchoredPosition = Offset;
    }

    public void OnDestroy() {
        InGameCameraController.Instance.OnDeltaMapCamChange -= UpdatePosForDeltaChange;
    }
}
