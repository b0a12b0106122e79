/*
 * Base slider bar: callers set MaxValue and CurrentValue, then UpdateFill pushes their ratio to
 * the slider, and subclasses hook in through Setup, run from Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class FillBar : MonoBehaviour
{
    public float MaxValue;
    public float CurrentValue;

    [SerializeField]
    private Slider fillbar;

    public Vector2 Offset = new Vector2(0, 0);

    void Start()
    {
        Setup();


    }

    protected virtual void Setup()
    {

    }

    public void UpdateFill()
    {
        fillbar.value = GetFillAmount();
    }

    float GetFillAmount()
    {
        // Ratio of current to max, e.g. 30 of 120 gives 0.25.
        return CurrentValue / MaxValue;
    }

    void Update()
    {

    }
}
