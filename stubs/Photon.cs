// Stand-in for Photon PUN (a game server, not rebuilt): offline mode only; offline, this client is
// the master client.
public static class PhotonNetwork
{
	public static bool offlineMode;
	public static string gameVersion = "";

	public static bool isMasterClient { get { return offlineMode; } }
}
