/*
 * Payloads naming the item, and for a change also the skin, for the lobby's Main state.
 */
namespace Contexts.Lobby
{
	public class SkinItemSelectedMessage
	{
		public string ItemId { get; set; }
	}

	public class SkinChangedMessage
	{
		public string ItemId { get; set; }
		public string SkinId { get; set; }
	}
}
