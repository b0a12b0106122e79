/*
 * Base for menu screens: a serialized index exposed read-only, plus two empty virtual hooks for
 * subclasses.
 */
using UnityEngine;


#region Screen Handlers

public class ScreenHandlerBase : MonoBehaviour
{
    [SerializeField]
    int index;

    public int Index{
        get{ return index; }
    }

    public virtual void Initialise()
    {

    }

    public virtual void OnScreenActivate()
    {

    }
}

#endregion
