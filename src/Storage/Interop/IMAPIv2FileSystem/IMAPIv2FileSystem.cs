/*
 * Declares the COM event interfaces of an IMAPI2 file-system image: build progress counted in
 * sectors, and import progress counted in directory and file items, each tagged with the current
 * path.
 */
using System;
using System.Runtime.InteropServices;

namespace Storage.Interop.IMAPIv2FileSystem
{
	[ComImport]
	[Guid("2C941FDF-975B-59BE-A960-9A2A262853A5")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDFileSystemImageEvents
	{
		[DispId(0x100)]
		void Update([In][MarshalAs(UnmanagedType.IDispatch)] IFileSystemImage sender, [In][MarshalAs(UnmanagedType.BStr)] string currentFile, long copiedSectors, long totalSectors);
	}

	[ComImport]
	[Guid("D25C30F9-4087-4366-9E24-E55BE286424B")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDFileSystemImageImportEvents
	{
		/// <summary>
		/// fileSystem arrives as a 4-byte integer and is read as the FileSystems flags.
		/// </summary>
		[DispId(0x101)]
		void UpdateImport([In][MarshalAs(UnmanagedType.IDispatch)] IFileSystemImage sender, [In][MarshalAs(UnmanagedType.I4)] FileSystems fileSystem, [In][MarshalAs(UnmanagedType.BStr)] string currentItem, long importedDirectoryItems, long totalDirectoryItems, long importedFileItems, long totalFileItems);
	}

	[ComImport]
	[Guid("2C941FE1-975B-59BE-A960-9A2A262853A5")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IFileSystemImage
	{
	}

	/// <summary>
	/// The file systems of an image; IMAPI2FS calls this FsiFileSystems.
	/// </summary>
	[Flags]
	public enum FileSystems
	{
		None = 0,
		/// <summary>
		/// Flags combine bitwise, so ISO9660 | Joliet is 3.
		/// </summary>
		ISO9660 = 1,
		Joliet = 2,
		UDF = 4,
		Unknown = 0x40000000
	}
}
