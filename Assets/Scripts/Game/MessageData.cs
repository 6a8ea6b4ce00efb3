/*
 * One dialogue entry: which side it shows on, the character and message ids, and the display time,
 * stored as given.
 */
namespace Game
{
	public class MessageData
	{
		public bool toLeft;
		public string character;
		public string message;
		public float time;
		
		public MessageData(bool left, string characterId,string messageId,float messageTime)
		{
			toLeft = left;
			character = characterId;
			message = messageId;
			time = messageTime;
		}
		
	}
}
