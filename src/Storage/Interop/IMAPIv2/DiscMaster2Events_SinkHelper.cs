using System.Runtime.InteropServices;

namespace Storage.Interop.IMAPIv2
{
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class DiscMaster2Events_SinkHelper : IDDiscMaster2Events
	{
		public int Cookie;

		/// <summary>
		/// Either handler may stay null, and its notifications are then ignored.
		/// </summary>
		public IMAPIEventHandlerDelegate<IDiscMaster2, string> NotifyDeviceAddedDelegate;

		public IMAPIEventHandlerDelegate<IDiscMaster2, string> NotifyDeviceRemovedDelegate;

		public void NotifyDeviceAdded([In][MarshalAs(UnmanagedType.IDispatch)] IDiscMaster2 sender, [In][MarshalAs(UnmanagedType.BStr)] string uniqueId)
		{
			// ?. reads the field once, so the null check and the call see the same delegate, even if
			// another thread clears the field in between.
			NotifyDeviceAddedDelegate?.Invoke(sender, uniqueId);
		}

		public void NotifyDeviceRemoved([In][MarshalAs(UnmanagedType.IDispatch)] IDiscMaster2 sender, [In][MarshalAs(UnmanagedType.BStr)] string uniqueId)
		{
			NotifyDeviceRemovedDelegate?.Invoke(sender, uniqueId);
		}
	}
}
