using Kernel.HSM;


namespace Contexts.Lobby
{
	/// <summary>
	/// Routed by Main, which calls LoadMap.
	/// </summary>
	public class LoadMapMessage
	{
	}
}
