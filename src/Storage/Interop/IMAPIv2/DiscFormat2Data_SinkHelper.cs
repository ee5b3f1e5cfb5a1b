/*
 * Receives COM Update events for IDiscFormat2Data and passes the sender and event-args object,
 * unchanged, to whatever delegate is stored in UpdateDelegate.
 */
using System.Runtime.InteropServices;

namespace Storage.Interop.IMAPIv2
{
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class DiscFormat2Data_SinkHelper : IDDiscFormat2DataEvents
	{
		public int Cookie;

		public IMAPIEventHandlerDelegate<IDiscFormat2Data, IDiscFormat2DataEventArgs> UpdateDelegate;

		public void Update([In][MarshalAs(UnmanagedType.IDispatch)] IDiscFormat2Data sender, [In][MarshalAs(UnmanagedType.IDispatch)] IDiscFormat2DataEventArgs args)
		{
			// UpdateDelegate must be assigned before any event arrives, because invoking a null
			// field throws here.
			UpdateDelegate.Invoke(sender, args);
		}
	}
}
