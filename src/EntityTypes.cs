/*
 * Splits entities into two kinds for selection: projectiles and units.
 */
using UnityEngine;
using TrueSync;

public enum EntityTypes { Projectiles , Units }
