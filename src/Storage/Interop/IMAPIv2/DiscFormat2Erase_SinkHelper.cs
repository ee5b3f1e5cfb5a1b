/*
 * Receives COM Update events for IDiscFormat2Erase and passes the sender, elapsed seconds and
 * estimated total seconds, in that order, to UpdateDelegate.
 */
using System.Runtime.InteropServices;

namespace Storage.Interop.IMAPIv2
{
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class DiscFormat2Erase_SinkHelper : IDDiscFormat2EraseEvents
	{
		public int Cookie;

		public IMAPIEventHandlerDelegate<IDiscFormat2Erase, int, int> UpdateDelegate;

		public void Update([In][MarshalAs(UnmanagedType.IDispatch)] IDiscFormat2Erase sender, int elapsedSeconds, int estimatedTotalSeconds)
		{
			// Nothing checks for null here, so assign UpdateDelegate before the sink can be
			// called.
			UpdateDelegate.Invoke(sender, elapsedSeconds, estimatedTotalSeconds);
		}
	}
}
