/*
 * Receives COM Update events for IDiscFormat2TrackAtOnce and passes the sender and event-args
 * object straight through to UpdateDelegate.
 */
using System.Runtime.InteropServices;

namespace Storage.Interop.IMAPIv2
{
	/// <summary>
	/// ClassInterfaceType.None means COM sees only the implemented event interface, with no
	/// generated class interface.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class DiscFormat2TrackAtOnce_SinkHelper : IDDiscFormat2TrackAtOnceEvents
	{
		public int Cookie;

		public IMAPIEventHandlerDelegate<IDiscFormat2TrackAtOnce, IDiscFormat2TrackAtOnceEventArgs> UpdateDelegate;

		public void Update([In][MarshalAs(UnmanagedType.IDispatch)] IDiscFormat2TrackAtOnce sender, [In][MarshalAs(UnmanagedType.IDispatch)] IDiscFormat2TrackAtOnceEventArgs args)
		{
			// Throws if UpdateDelegate is still null when an event arrives.
			UpdateDelegate.Invoke(sender, args);
		}
	}
}
