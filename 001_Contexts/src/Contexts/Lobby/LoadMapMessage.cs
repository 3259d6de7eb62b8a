using Kernel.HSM;


namespace Contexts.Lobby
{
	/// <summary>
	/// Routed by Main, which calls LoadLobby.
	/// </summary>
	public class LoadMapMessage
	{
	}
}
