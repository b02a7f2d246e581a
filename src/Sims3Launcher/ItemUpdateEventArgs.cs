/*
 * Wraps a single UpdateEventType value so it can be passed as event data.
 */
namespace Sims3Launcher
{
	public class ItemUpdateEventArgs
	{
		public UpdateEventType EventType;

		public ItemUpdateEventArgs(UpdateEventType type)
		{
			EventType = type;
		}
	}
}
