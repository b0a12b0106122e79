/*
 * Subclass of UnityEngine.UI.Image that adds no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Object = UnityEngine.Object;

public class WarzoneImage : Image 
{
}
