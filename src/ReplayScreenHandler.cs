/*
 * Screen handler with empty Start and Update that overrides no base hooks.
 */
using UnityEngine;

public class ReplayScreenHandler : ScreenHandlerBase
{

    void Start()
    {

    }

    void Update()
    {

    }
}
