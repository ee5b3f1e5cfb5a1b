/*
 * Declares the COM interfaces through which IMAPI2 disc-burning objects report events. Each IDD
 * interface is a dual event interface whose methods a sink implements. The event source reaches
 * those methods by dispatch ID, so each DispId must stay as declared. The other interfaces declare
 * no members. They serve as the typed sender and argument objects, marshalled as IDispatch, that
 * an event passes in and a handler hands on.
 */
using System.Runtime.InteropServices;

namespace Storage.Interop.IMAPIv2
{
	[ComImport]
	[Guid("2735413C-7F64-5B0F-8F00-5D77AFBE261E")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDDiscFormat2DataEvents
	{
		/// <summary>
		/// The source invokes this member by dispatch ID 0x200, so the ID, not the method name,
		/// ties the call to it.
		/// </summary>
		[DispId(0x200)]
		void Update([In][MarshalAs(UnmanagedType.IDispatch)] IDiscFormat2Data sender, [In][MarshalAs(UnmanagedType.IDispatch)] IDiscFormat2DataEventArgs args);
	}

	[ComImport]
	[Guid("2735413A-7F64-5B0F-8F00-5D77AFBE261E")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDDiscFormat2EraseEvents
	{
		/// <summary>
		/// Unlike the other format events, erase progress comes as two plain integers in seconds
		/// rather than an arguments object.
		/// </summary>
		[DispId(0x200)]
		void Update([In][MarshalAs(UnmanagedType.IDispatch)] IDiscFormat2Erase sender, int elapsedSeconds, int estimatedTotalSeconds);
	}

	[ComImport]
	[Guid("27354142-7F64-5B0F-8F00-5D77AFBE261E")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDDiscFormat2RawCDEvents
	{
		[DispId(0x200)]
		void Update([In][MarshalAs(UnmanagedType.IDispatch)] IDiscFormat2RawCD sender, [In][MarshalAs(UnmanagedType.IDispatch)] IDiscFormat2RawCDEventArgs args);
	}

	[ComImport]
	[Guid("2735413F-7F64-5B0F-8F00-5D77AFBE261E")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDDiscFormat2TrackAtOnceEvents
	{
		[DispId(0x200)]
		void Update([In][MarshalAs(UnmanagedType.IDispatch)] IDiscFormat2TrackAtOnce sender, [In][MarshalAs(UnmanagedType.IDispatch)] IDiscFormat2TrackAtOnceEventArgs args);
	}

	[ComImport]
	[Guid("27354131-7F64-5B0F-8F00-5D77AFBE261E")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDDiscMaster2Events
	{
		/// <summary>
		/// Device arrival and removal are two members with consecutive IDs, and uniqueId is a BSTR
		/// marshalled to a .NET string.
		/// </summary>
		[DispId(0x100)]
		void NotifyDeviceAdded([In][MarshalAs(UnmanagedType.IDispatch)] IDiscMaster2 sender, [In][MarshalAs(UnmanagedType.BStr)] string uniqueId);

		[DispId(0x101)]
		void NotifyDeviceRemoved([In][MarshalAs(UnmanagedType.IDispatch)] IDiscMaster2 sender, [In][MarshalAs(UnmanagedType.BStr)] string uniqueId);
	}

	[ComImport]
	[Guid("27354137-7F64-5B0F-8F00-5D77AFBE261E")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDWriteEngine2Events
	{
		/// <summary>
		/// The write engine's update event uses ID 0x100, not the 0x200 of the format events.
		/// </summary>
		[DispId(0x100)]
		void Update([In][MarshalAs(UnmanagedType.IDispatch)] IWriteEngine2 sender, [In][MarshalAs(UnmanagedType.IDispatch)] IWriteEngine2EventArgs args);
	}

	/// <summary>
	/// This interface has no members, so code can keep and pass the disc master object it receives
	/// but cannot call methods on it through this type.
	/// </summary>
	[ComImport]
	[Guid("27354130-7F64-5B0F-8F00-5D77AFBE261E")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDiscMaster2
	{
	}

	[ComImport]
	[Guid("27354153-9F64-5B0F-8F00-5D77AFBE261E")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDiscFormat2Data
	{
	}

	[ComImport]
	[Guid("2735413D-7F64-5B0F-8F00-5D77AFBE261E")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDiscFormat2DataEventArgs
	{
	}

	[ComImport]
	[Guid("27354156-8F64-5B0F-8F00-5D77AFBE261E")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDiscFormat2Erase
	{
	}

	[ComImport]
	[Guid("27354155-8F64-5B0F-8F00-5D77AFBE261E")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDiscFormat2RawCD
	{
	}

	[ComImport]
	[Guid("27354143-7F64-5B0F-8F00-5D77AFBE261E")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDiscFormat2RawCDEventArgs
	{
	}

	[ComImport]
	[Guid("27354154-8F64-5B0F-8F00-5D77AFBE261E")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDiscFormat2TrackAtOnce
	{
	}

	[ComImport]
	[Guid("27354140-7F64-5B0F-8F00-5D77AFBE261E")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDiscFormat2TrackAtOnceEventArgs
	{
	}

	[ComImport]
	[Guid("27354135-7F64-5B0F-8F00-5D77AFBE261E")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IWriteEngine2
	{
	}

	[ComImport]
	[Guid("27354136-7F64-5B0F-8F00-5D77AFBE261E")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IWriteEngine2EventArgs
	{
	}
}
