/*
 * Selects whether an addition happens on deployment or on player change.
 */
using UnityEngine;

public enum AddType
{
    OnDeployed,
    OnPlayerChange        
}
