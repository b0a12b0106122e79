/*
 * Data record holding a single handID value for a server user.
 */
using UnityEngine;

class ServerUserData
{
    public ServerUserData()
    {

    }

    public int handID { get; set; }
}
