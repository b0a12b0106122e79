using System;
/*!
\ingroup g_havemeachance
\brief Enum for the connection state
*/
public enum ConnectionState
{
	/// <summary>
	/// Disconnected is 0, so a fresh field starts out disconnected.
	/// </summary>
	Disconnected,			///!< Currently disconnected
	Connecting,				///!< Currently trying to connect
	Connected,				///!< Currently connected
	Disconnecting,			///!< Currently disconnecting
	InitializingApplication ///!< Currently trying to initialize an application
}
