/*
 * Receives COM Update events for IFileSystemImage and forwards the current file name and the
 * copied and total sector counts to UpdateDelegate.
 */
using System.Runtime.InteropServices;

namespace Storage.Interop.IMAPIv2FileSystem
{
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class DFileSystemImage_SinkHelper : IDFileSystemImageEvents
	{
		public int Cookie;

		public IMAPIEventHandlerDelegate<IFileSystemImage, string, long, long> UpdateDelegate;

		/// <summary>
		/// currentFile arrives as a BSTR, and the sender as an IDispatch pointer wrapped as
		/// IFileSystemImage.
		/// </summary>
		public void Update([In][MarshalAs(UnmanagedType.IDispatch)] IFileSystemImage sender, [In][MarshalAs(UnmanagedType.BStr)] string currentFile, long copiedSectors, long totalSectors)
		{
			// There is no null check, so assign UpdateDelegate first.
			UpdateDelegate(sender, currentFile, copiedSectors, totalSectors);
		}
	}
}
