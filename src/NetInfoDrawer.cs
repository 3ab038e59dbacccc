/*
 * Draws master-client status, last lobby and game version as text at screen point (10, 20).
 */
using RALRENOR;
using RALRENOR.Util;
using UnityEngine;

namespace RALRENOR
{
public class NetInfoDrawer : MonoBehaviour
{
	public void OnGUI ()
	{
		var position = Vector2.one * 10;
		position += Vector2.up * 10;
		DrawUtil.ReleaseDrawString("master:" + PhotonNetwork.isMasterClient + " lobby:" + DebugCommands.LastUsedLobby + " gv:" + PhotonNetwork.gameVersion, position);
	}
}
}
