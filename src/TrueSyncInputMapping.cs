/*
 * Byte keys for the synced input slots used when a player asks to spawn a unit.
 */
using UnityEngine;

public class TrueSyncInputMapping : MonoBehaviour
{

    public const byte CREATE_UNIT_INPUT_KEY = 1;
    public const byte CREATE_UNIT_POS_KEY = 2;
    public const byte CREATE_UNIT_ID_KEY = 4;
    public const byte CREATE_UNIT_LEVEL_KEY = 5;
}
