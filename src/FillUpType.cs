/*
 * Ways to fill up: by generation speed, absolute amount, or relative amount.
 */
using UnityEngine;
using TrueSync;

public enum FillUpType
{
    ByGenSpeed,
    ByAmount,
    ByRelativeAmount
}
