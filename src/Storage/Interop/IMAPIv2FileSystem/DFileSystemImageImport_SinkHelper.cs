/*
 * Receives COM UpdateImport events for IFileSystemImage and forwards all seven values to
 * UpdateImportDelegate in the same order. These are the image, the file system being read, the
 * current item name, and the imported and total counts for directories and files.
 */
using System.Runtime.InteropServices;

namespace Storage.Interop.IMAPIv2FileSystem
{
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class DFileSystemImageImport_SinkHelper : IDFileSystemImageImportEvents
	{
		public int Cookie;

		public IMAPIImportEventHandlerDelegate<IFileSystemImage, FileSystems, string, long, long, long, long> UpdateImportDelegate;

		/// <summary>
		/// fileSystem is marshaled as a 4-byte integer into the FileSystems enum, and currentItem
		/// arrives as a BSTR converted to a string.
		/// </summary>
		public void UpdateImport([In][MarshalAs(UnmanagedType.IDispatch)] IFileSystemImage sender,[In][MarshalAs(UnmanagedType.I4)] FileSystems fileSystem, [In][MarshalAs(UnmanagedType.BStr)] string currentItem, long importedDirectoryItems, long totalDirectoryItems, long importedFileItems, long totalFileItems)
		{
			// This is called directly, so UpdateImportDelegate must be assigned before any event
			// arrives.
			UpdateImportDelegate(sender, fileSystem, currentItem, importedDirectoryItems, totalDirectoryItems, importedFileItems, totalFileItems);
		}
	}
}
