// Stand-in for UTNotifications' UTNotifications.ReceivedNotification (notifications asset): a
// notification the player opened the game from; it keeps its id, title and text. Stand-in, not the
// vendor's code.
namespace UTNotifications
{
	public class ReceivedNotification
	{
		public readonly int id;
		public readonly string title;
		public readonly string text;

		public ReceivedNotification(int id, string title, string text)
		{
			this.id = id;
			this.title = title;
			this.text = text;
		}
	}
}
