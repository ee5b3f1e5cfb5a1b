using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.IO;
using System.Xml.Serialization;

namespace UUP_Toolkit_Source.WIMLIB
{
    public static class WimLib
    {
        #region Import_From_WIMLIB
        internal const int WIMLIB_ITERATE_DIR_TREE_FLAG_RECURSIVE = 0x00000001;
        internal const int WIMLIB_ITERATE_DIR_TREE_FLAG_CHILDREN = 0x00000002;
        internal const int WIMLIB_ITERATE_DIR_TREE_FLAG_RESOURCES_NEEDED = 0x00000004;

        internal const int WIMLIB_ADD_FLAG_NTFS = 0x00000001;

        internal const int WIMLIB_ADD_FLAG_DEREFERENCE = 0x00000002;

        internal const int WIMLIB_ADD_FLAG_VERBOSE = 0x00000004;

        internal const int WIMLIB_ADD_FLAG_BOOT = 0x00000008;

        internal const int WIMLIB_ADD_FLAG_UNIX_DATA = 0x00000010;

        internal const int WIMLIB_ADD_FLAG_NO_ACLS = 0x00000020;

        internal const int WIMLIB_ADD_FLAG_STRICT_ACLS = 0x00000040;
        internal const int WIMLIB_ADD_FLAG_EXCLUDE_VERBOSE = 0x00000080;

        internal const int WIMLIB_ADD_FLAG_RPFIX = 0x00000100;

        internal const int WIMLIB_ADD_FLAG_NORPFIX = 0x00000200;

        internal const int WIMLIB_ADD_FLAG_NO_UNSUPPORTED_EXCLUDE = 0x00000400;
        internal const int WIMLIB_ADD_FLAG_WINCONFIG = 0x00000800;
        internal const int WIMLIB_ADD_FLAG_WIMBOOT = 0x00001000;
        internal const int WIMLIB_ADD_FLAG_NO_REPLACE = 0x00002000;
        internal const int WIMLIB_ADD_FLAG_TEST_FILE_EXCLUSION = 0x00004000;
        internal const int WIMLIB_ADD_FLAG_SNAPSHOT = 0x00008000;
        internal const int WIMLIB_ADD_FLAG_FILE_PATHS_UNNEEDED = 0x00010000;

        internal const int WIMLIB_DELETE_FLAG_FORCE = 0x00000001;

        internal const int WIMLIB_DELETE_FLAG_RECURSIVE = 0x00000002;

        internal const int WIMLIB_EXPORT_FLAG_BOOT = 0x00000001;
        internal const int WIMLIB_EXPORT_FLAG_NO_NAMES = 0x00000002;
        internal const int WIMLIB_EXPORT_FLAG_NO_DESCRIPTIONS = 0x00000004;
        internal const int WIMLIB_EXPORT_FLAG_GIFT = 0x00000008;
        internal const int WIMLIB_EXPORT_FLAG_WIMBOOT = 0x00000010;

        internal const int WIMLIB_EXTRACT_FLAG_NTFS = 0x00000001;
        internal const int WIMLIB_EXTRACT_FLAG_UNIX_DATA = 0x00000020;
        internal const int WIMLIB_EXTRACT_FLAG_NO_ACLS = 0x00000040;
        internal const int WIMLIB_EXTRACT_FLAG_STRICT_ACLS = 0x00000080;

        internal const int WIMLIB_EXTRACT_FLAG_RPFIX = 0x00000100;
        internal const int WIMLIB_EXTRACT_FLAG_NORPFIX = 0x00000200;
        internal const int WIMLIB_EXTRACT_FLAG_TO_STDOUT = 0x00000400;

        internal const int WIMLIB_EXTRACT_FLAG_REPLACE_INVALID_FILENAMES = 0x00000800;
        internal const int WIMLIB_EXTRACT_FLAG_ALL_CASE_CONFLICTS = 0x00001000;
        internal const int WIMLIB_EXTRACT_FLAG_STRICT_TIMESTAMPS = 0x00002000;
        internal const int WIMLIB_EXTRACT_FLAG_STRICT_SHORT_NAMES = 0x00004000;
        internal const int WIMLIB_EXTRACT_FLAG_STRICT_SYMLINKS = 0x00008000;
        internal const int WIMLIB_EXTRACT_FLAG_GLOB_PATHS = 0x00040000;
        internal const int WIMLIB_EXTRACT_FLAG_STRICT_GLOB = 0x00080000;
        internal const int WIMLIB_EXTRACT_FLAG_NO_ATTRIBUTES = 0x00100000;
        internal const int WIMLIB_EXTRACT_FLAG_NO_PRESERVE_DIR_STRUCTURE = 0x00200000;
        internal const int WIMLIB_EXTRACT_FLAG_WIMBOOT = 0x00400000;
        internal const int WIMLIB_EXTRACT_FLAG_COMPACT_XPRESS4K = 0x01000000;
        internal const int WIMLIB_EXTRACT_FLAG_COMPACT_XPRESS8K = 0x02000000;
        internal const int WIMLIB_EXTRACT_FLAG_COMPACT_XPRESS16K = 0x04000000;
        internal const int WIMLIB_EXTRACT_FLAG_COMPACT_LZX = 0x08000000;

        internal const int WIMLIB_MOUNT_FLAG_READWRITE = 0x00000001;
        internal const int WIMLIB_MOUNT_FLAG_DEBUG = 0x00000002;
        internal const int WIMLIB_MOUNT_FLAG_STREAM_INTERFACE_NONE = 0x00000004;
        internal const int WIMLIB_MOUNT_FLAG_STREAM_INTERFACE_XATTR = 0x00000008;
        internal const int WIMLIB_MOUNT_FLAG_STREAM_INTERFACE_WINDOWS = 0x00000010;
        internal const int WIMLIB_MOUNT_FLAG_UNIX_DATA = 0x00000020;
        internal const int WIMLIB_MOUNT_FLAG_ALLOW_OTHER = 0x00000040;

        internal const int WIMLIB_OPEN_FLAG_CHECK_INTEGRITY = 0x00000001;
        internal const int WIMLIB_OPEN_FLAG_ERROR_IF_SPLIT = 0x00000002;
        internal const int WIMLIB_OPEN_FLAG_WRITE_ACCESS = 0x00000004;

        internal const int WIMLIB_UNMOUNT_FLAG_CHECK_INTEGRITY = 0x00000001;
        internal const int WIMLIB_UNMOUNT_FLAG_COMMIT = 0x00000002;
        internal const int WIMLIB_UNMOUNT_FLAG_REBUILD = 0x00000004;
        internal const int WIMLIB_UNMOUNT_FLAG_RECOMPRESS = 0x00000008;
        internal const int WIMLIB_UNMOUNT_FLAG_FORCE = 0x00000010;
        internal const int WIMLIB_UNMOUNT_FLAG_NEW_IMAGE = 0x00000020;

        internal const int WIMLIB_UPDATE_FLAG_SEND_PROGRESS = 0x00000001;

        internal const int WIMLIB_WRITE_FLAG_CHECK_INTEGRITY = 0x00000001;
        internal const int WIMLIB_WRITE_FLAG_NO_CHECK_INTEGRITY = 0x00000002;
        internal const int WIMLIB_WRITE_FLAG_PIPABLE = 0x00000004;
        internal const int WIMLIB_WRITE_FLAG_NOT_PIPABLE = 0x00000008;
        internal const int WIMLIB_WRITE_FLAG_RECOMPRESS = 0x00000010;
        internal const int WIMLIB_WRITE_FLAG_FSYNC = 0x00000020;
        internal const int WIMLIB_WRITE_FLAG_REBUILD = 0x00000040;
        internal const int WIMLIB_WRITE_FLAG_SOFT_DELETE = 0x00000080;
        internal const int WIMLIB_WRITE_FLAG_IGNORE_READONLY_FLAG = 0x00000100;
        internal const int WIMLIB_WRITE_FLAG_SKIP_EXTERNAL_WIMS = 0x00000200;
        internal const int WIMLIB_WRITE_FLAG_STREAMS_OK = 0x00000400;
        internal const int WIMLIB_WRITE_FLAG_RETAIN_GUID = 0x00000800;
        internal const int WIMLIB_WRITE_FLAG_SOLID = 0x00001000;
        internal const int WIMLIB_WRITE_FLAG_SEND_DONE_WITH_FILE_MESSAGES = 0x00002000;
        internal const int WIMLIB_WRITE_FLAG_NO_SOLID_SORT = 0x00004000;
        internal const int WIMLIB_WRITE_FLAG_UNSAFE_COMPACT = 0x00008000;

        internal const int WIMLIB_INIT_FLAG_ASSUME_UTF8 = 0x00000001;
        internal const int WIMLIB_INIT_FLAG_DONT_ACQUIRE_PRIVILEGES = 0x00000002;
        internal const int WIMLIB_INIT_FLAG_STRICT_CAPTURE_PRIVILEGES = 0x00000004;
        internal const int WIMLIB_INIT_FLAG_STRICT_APPLY_PRIVILEGES = 0x00000008;
        internal const int WIMLIB_INIT_FLAG_DEFAULT_CASE_SENSITIVE = 0x00000010;
        internal const int WIMLIB_INIT_FLAG_DEFAULT_CASE_INSENSITIVE = 0x00000020;

        internal const int WIMLIB_REF_FLAG_GLOB_ENABLE = 0x00000001;
        internal const int WIMLIB_REF_FLAG_GLOB_ERR_ON_NOMATCH = 0x00000002;

        internal const CallingConvention WimLibCallingConvention = CallingConvention.Cdecl;

        internal const CharSet WimLibCharSet = CharSet.Unicode;
        /// <summary>
        /// Every import binds to this file name, so the native library must be found under exactly
        /// this name at run time.
        /// </summary>
        internal const string WimLibDllName = "libwim.dll";

        public static WIMStruct OpenImage (string path, int options) { // -V3013
            if (path == null) {
                throw new ArgumentNullException ("path");
            }

            // The native function reads path as a wide string.
            int res = NativeMethods.wimlib_open_wim (path, options, out WIMStruct handle);
            // A call can fail with a nonzero code or still hand back an invalid handle, so both
            // are checked before the handle is used.
            if (res != 0 || handle.IsInvalid) {
                // On failure the native error text is shown in a dialog and null is returned, so
                // callers must check for null rather than catch an exception.
                MessageBox.Show (Marshal.PtrToStringUni (NativeMethods.wimlib_get_error_string (res)));
                return null;
            }

            return handle; // -V3008
        }

        /// <summary>
        /// Unlike OpenImage, a failure here throws, carrying the native error text. The progress
        /// delegate must stay referenced by the caller for as long as the native side can call it,
        /// or the function pointer can go stale.
        /// </summary>
        public static WIMStruct OpenImageWithProgress (string path, int options, wimlib_progress_func_t progfunc, object context) {
            if (path == null) {
                throw new ArgumentNullException ("path");
            }

            // The pointer from GetFunctionPointerForDelegate does not keep progfunc alive on its
            // own.
            IntPtr delegatePtr = Marshal.GetFunctionPointerForDelegate (progfunc);
            // context is passed as a COM IUnknown pointer, which the native side hands back as the
            // progress context. The reference from GetIUnknownForObject is not released here.
            IntPtr ctxPtr = Marshal.GetIUnknownForObject (context);

            int res = NativeMethods.wimlib_open_wim_with_progress (path, options, out WIMStruct handle, delegatePtr, ctxPtr);
            if (res != 0 || handle.IsInvalid) {
                throw new Exception (Marshal.PtrToStringUni (NativeMethods.wimlib_get_error_string (res)));
            }
            return handle;
        }

        /// <summary>
        /// A new image starts with no compression. The return code of the native call is ignored,
        /// so newImage may be invalid if creation fails.
        /// </summary>
        public static WIMStruct CreateImage () {
            NativeMethods.wimlib_create_new_wim (wimlib_compression_type.WIMLIB_COMPRESSION_TYPE_NONE, out WIMStruct newImage);
            return newImage;
        }

        /// <summary>
        /// The default level is set for ctype globally before the output type is applied to this
        /// wim. Only the second call's result is returned.
        /// </summary>
        public static int SetCompression (WIMStruct wim, int ctype, uint compression_level) {
            NativeMethods.wimlib_set_default_compression_level (ctype, compression_level);
            return NativeMethods.wimlib_set_output_compression_type (wim, ctype);
        }

        /// <summary>
        /// Null names and descriptions are passed as null pointers.
        /// </summary>
        public static int ExportImage (WIMStruct src_wim, int src_image, WIMStruct dest_wim, string dest_name = null, string dest_description = null, int export_flags = 0) {
            int res = NativeMethods.wimlib_export_image (src_wim, src_image, dest_wim, dest_name, dest_description, export_flags);

            if (res != 0) {
                Console.WriteLine ($"ExportImage error: {res}");
            }
            return res;
        }

        /// <summary>
        /// The failure message reads "ExportImage", but the call is wimlib_extract_image, so search
        /// logs for that text when tracing extraction errors.
        /// </summary>
        public static int ExtractImage (WIMStruct wim, int image, string target, int extract_flags = 0) {
            int res = NativeMethods.wimlib_extract_image (wim, image, target, extract_flags);

            if (res != 0) {
                Console.WriteLine ($"ExportImage error: {res}");
            }
            return res;
        }

        /// <summary>
        /// num_paths is the marshalled array length through SizeParamIndex = 4. It should equal
        /// paths.Length.
        /// </summary>
        public static int ExtractFiles (WIMStruct wim, int image, string target, string[] paths, int num_paths, int extract_flags = 0) {
            return NativeMethods.wimlib_extract_paths (wim, image, target, paths, num_paths, extract_flags);
        }

        /// <summary>
        /// cmds must hold at least one element: cmds[0] is written without a length check, so an
        /// empty array throws before the native call. The block from AllocHGlobal is released after
        /// the call, and StructureToPtr is called with fDeleteOld true on memory that was never
        /// initialised.
        /// </summary>
        public static int UpdateImage (WIMStruct wim, int image, wimlib_update_command[] cmds, int update_flags = WIMLIB_UPDATE_FLAG_SEND_PROGRESS) { // -V3013
            // Получение размера структуры
            int cmd_size = Marshal.SizeOf (typeof (wimlib_update_command));

            // Выделить память, size * count
            IntPtr ptr = Marshal.AllocHGlobal (cmd_size * cmds.Length);
            // The commands are copied one after another into a single unmanaged block, so the
            // native side sees a contiguous array of cmds.Length entries of cmd_size bytes each.
            IntPtr cur = ptr;

            // Преобразование первого элемента
            Marshal.StructureToPtr (cmds[0], cur, true);

            // Преобразование остальных элементов
            for (int i = 1; i < cmds.Length; i++) {
                // Смещение указателя на размер структуры
                cur = new IntPtr (cur.ToInt64 () + cmd_size);

                // Преобразование элемента массива
                Marshal.StructureToPtr (cmds[i], cur, true);
            }

            // num_cmds is cmds.Length, and it has to match the number of structs written into ptr.
            int res = NativeMethods.wimlib_update_image (wim, image, ptr, cmds.Length, update_flags);
            Marshal.FreeHGlobal (ptr);

            if (res != 0) {
                Console.WriteLine ($"UpdateImage error: {res}");
            }
            return res;
        }

        public static int SetImageProperty (WIMStruct wim, int image, string property_name, string property_value) {
            return NativeMethods.wimlib_set_image_property (wim, image, property_name, property_value);
        }

        /// <summary>
        /// The path is passed as a wide string. The native import also takes
        /// num_threads, which defaults to 0.
        /// </summary>
        public static int WriteImage (WIMStruct wim, string path, int image, int write_flags) {
            return NativeMethods.wimlib_write (wim, path, image, write_flags);
        }

        /// <summary>
        /// A num_threads value of 0 is passed to the native call.
        /// </summary>
        public static int OverwriteImage (WIMStruct wim, int write_flags) {
            return NativeMethods.wimlib_overwrite (wim, write_flags, 0);
        }

        /// <summary>
        /// The same lifetime rule as OpenImageWithProgress applies. progfunc must outlive every
        /// native operation on wim that reports progress.
        /// </summary>
        public static void Reg (WIMStruct wim, wimlib_progress_func_t progfunc, object context) {
            IntPtr delegatePtr = Marshal.GetFunctionPointerForDelegate (progfunc);
            IntPtr ctxPtr = Marshal.GetIUnknownForObject (context);

            NativeMethods.wimlib_register_progress_function (wim, delegatePtr, ctxPtr);
        }

        public static int AddImage (WIMStruct wim, string source, string name, string config_file, int add_flags) {
            return NativeMethods.wimlib_add_image (wim, source, name, config_file, add_flags);
        }

        /// <summary>
        /// An invalid handle is reported as ArgumentNullException, even though the argument itself
        /// is not null. A null wim reference throws NullReferenceException on IsInvalid instead.
        /// </summary>
        public static WIM_INFO GetImageInfo (WIMStruct wim) {
            if (wim.IsInvalid) {
                throw new ArgumentNullException ("wim");
            }

            if (NativeMethods.wimlib_get_wim_info (wim, out WIM_INFO imgInfo) != 0) {
                throw new Exception ("Ошибка");
            }

            return imgInfo;
        }

        /// <summary>
        /// Both ref_flags and open_flags are 0, so no glob expansion is requested. wim_ref must not
        /// be null, because its Length is read.
        /// </summary>
        public static int SetReference (WIMStruct wim, string[] wim_ref) {
            return NativeMethods.wimlib_reference_resource_files (wim, wim_ref, (uint)wim_ref.Length, 0, 0);
        }

        /// <summary>
        /// This overload has the same name as ExtractImage but performs an export, with no name, no
        /// description and no flags.
        /// </summary>
        public static int ExtractImage (WIMStruct src_wim, int src_image, WIMStruct dest_wim) {
            return NativeMethods.wimlib_export_image (src_wim, src_image, dest_wim, null, null, 0);
        }

        public static string GetImageXML (WIMStruct wim) {
            if (wim.IsInvalid) {
                throw new ArgumentNullException ("wim");
            }

            // The XML buffer is returned through out parameters, and a nonzero result means no
            // buffer was produced.
            if (NativeMethods.wimlib_get_xml_data (wim, out IntPtr file, out UIntPtr sizeOfFile) != 0) {
                throw new Exception ("Ошибка");
            }

            // sizeOfFile is a byte count, and the XML is read as UTF-16, so halving it gives
            // the character count. For example, 200 bytes give 100 characters.
            return Marshal.PtrToStringUni (file, (int)sizeOfFile.ToUInt32 () / 2);
        }

        public static System.Version GetWimLibVersion () {
            uint version = NativeMethods.wimlib_get_version ();
            int major = (int)(version >> 20);
            // The XOR strips the major bits from version >> 10, so only the 10 minor bits stay.
            int minor = (int)((version >> 10) ^ (major << 10));
            // Packed-version example: 0x00C0000F gives major 3, minor 0, build 15. Major is the
            // top 12 bits; XOR with major<<10 clears them from the shifted value, leaving the
            // middle 10 bits as minor.
            int build = (int)(version ^ (((major << 10) | minor) << 10));
            return new System.Version (major, minor, build);
        }

        /// <summary>
        /// It takes a raw IntPtr rather than a WIMStruct and always reports true, whatever happens
        /// natively.
        /// </summary>
        public static bool CloseHandle (IntPtr wim) {
            NativeMethods.wimlib_free (wim);
            return true;
        }
        #endregion

        #region Image_XML
        /// <summary>
        /// This maps the image XML returned by GetImageXML, via Utils&lt;WIM&gt;.XmlToObject.
        /// Element names are upper case and must match exactly.
        /// </summary>
        [XmlRoot ("WIM")]
        public class WIM
        {
            [XmlElement ("TOTALBYTES")]
            public long TotalBytes { get; set; }

            /// <summary>
            /// Each IMAGE element becomes one entry in this array. If there are none, the array
            /// stays null.
            /// </summary>
            [XmlElement ("IMAGE")]
            public ImageInfo[] Images { get; set; }
        }

        [XmlRoot ("IMAGE")]
        public class ImageInfo
        {
            /// <summary>
            /// INDEX is read as an attribute, not a child element.
            /// </summary>
            [XmlAttribute ("INDEX")]
            public int Index { get; set; }

            [XmlElement ("DIRCOUNT")]
            public long DirCount { get; set; }

            [XmlElement ("FILECOUNT")]
            public long FileCount { get; set; }

            [XmlElement ("CREATIONTIME")]
            public CreationTime CreationTime { get; set; }

            [XmlElement ("TOTALBYTES")]
            public long TotalBytes { get; set; }

            [XmlElement ("WIMBOOT")]
            public bool WimBoot { get; set; }

            [XmlElement ("WINDOWS")]
            public Windows Windows { get; set; }

            [XmlElement ("NAME")]
            public string Name { get; set; }

            [XmlElement ("DESCRIPTION")]
            public string Description { get; set; }

            [XmlElement ("FLAGS")]
            public string Flags { get; set; }

            [XmlElement ("DISPLAYNAME")]
            public string DisplayName { get; set; }

            [XmlElement ("DISPLAYDESCRIPTION")]
            public string DisplayDescription { get; set; }
        }

        public class Windows
        {
            [XmlElement ("ARCH")]
            public long Arch { get; set; }

            [XmlElement ("PRODUCTNAME")]
            public string ProductName { get; set; }

            [XmlElement ("EDITIONID")]
            public string EditionID { get; set; }

            [XmlElement ("INSTALLATIONTYPE")]
            public string InstallationType { get; set; }

            [XmlElement ("PRODUCTTYPE")]
            public string ProductType { get; set; }

            [XmlElement ("PRODUCTSUITE")]
            public string ProductSuite { get; set; }

            /// <summary>
            /// Only one LANGUAGE element is bound here. If there are more, only one value ends up
            /// in this string.
            /// </summary>
            [XmlElement ("LANGUAGES")]
            public Languages Languages { get; set; }

            [XmlElement ("VERSION")]
            public Version Version { get; set; }

            [XmlElement ("SYSTEMROOT")]
            public string SystemRoot { get; set; }
        }

        public class Languages
        {
            [XmlElement ("LANGUAGE")]
            public string Language { get; set; }

            [XmlElement ("DEFAULT")]
            public string Default { get; set; }
        }

        public class Version
        {
            [XmlElement ("MAJOR")]
            public int Major { get; set; }

            [XmlElement ("MINOR")]
            public int Minor { get; set; }

            [XmlElement ("BUILD")]
            public int Build { get; set; }

            [XmlElement ("SPBUILD")]
            public int SPBuild { get; set; }

            [XmlElement ("SPLEVEL")]
            public int SPLevel { get; set; }

            /// <summary>
            /// SPBuild and SPLevel are left out. For example, 10/0/19041 gives "10.0.19041".
            /// </summary>
            public override string ToString () {
                return $"{Major}.{Minor}.{Build}";
            }
        }

        /// <summary>
        /// HIGHPART and LOWPART are kept as raw strings and are not converted to a time here.
        /// </summary>
        public class CreationTime
        {
            [XmlElement ("HIGHPART")]
            public string HighPart { get; set; }

            [XmlElement ("LOWPART")]
            public string LowPart { get; set; }
        }

        /// <summary>
        /// The XML is re-encoded as UTF-8 bytes before being deserialized.
        /// </summary>
        public static class Utils<T>
        {
            public static T XmlToObject (string xmlString) {
                var serializer = new XmlSerializer (typeof (T));

                // The stream is not disposed. An XML declaration naming another encoding would
                // conflict with these UTF-8 bytes.
                var stream = new MemoryStream (StringToUtf8ByteArray (xmlString));

                return (T)serializer.Deserialize (stream);
            }

            static byte[] StringToUtf8ByteArray (string xmlString) {
                var encoding = new System.Text.UTF8Encoding ();
                return encoding.GetBytes (xmlString);
            }
        }
        #endregion

        #region Native_Interop
        /// <summary>
        /// Every import uses cdecl and Unicode, matching the constants above.
        /// </summary>
        static class NativeMethods
        {
            [DllImport (WimLibDllName, CallingConvention = WimLibCallingConvention, CharSet = WimLibCharSet, SetLastError = true)]
            [return: MarshalAs (UnmanagedType.I4)]
            public static extern int wimlib_open_wim (string wim_file, int open_flags, out WIMStruct wim_ret);

            /// <summary>
            /// As in wimlib_open_wim, the path is marshalled directly as a Unicode string.
            /// </summary>
            [DllImport (WimLibDllName, CallingConvention = WimLibCallingConvention, CharSet = WimLibCharSet, SetLastError = true)]
            [return: MarshalAs (UnmanagedType.I4)]
            public static extern int wimlib_open_wim_with_progress (string wim_file, int open_flags, out WIMStruct wim_ret, [In, Out] IntPtr progfunc, [In, Out] IntPtr progctx);

            [DllImport (WimLibDllName, CallingConvention = WimLibCallingConvention, CharSet = WimLibCharSet, SetLastError = true)]
            [return: MarshalAs (UnmanagedType.I4)]
            public static extern int wimlib_get_wim_info (WIMStruct wim, out WIM_INFO info);

            [DllImport (WimLibDllName, CallingConvention = WimLibCallingConvention, CharSet = WimLibCharSet, SetLastError = true)]
            [return: MarshalAs (UnmanagedType.I4)]
            public static extern int wimlib_get_xml_data (WIMStruct wim, out IntPtr buf_ret, out UIntPtr bufsize_ret);

            [DllImport (WimLibDllName, CallingConvention = WimLibCallingConvention, CharSet = WimLibCharSet, SetLastError = true)]
            [return: MarshalAs (UnmanagedType.U4)]
            public static extern uint wimlib_get_version ();

            [DllImport (WimLibDllName, CallingConvention = WimLibCallingConvention, CharSet = WimLibCharSet, SetLastError = true)]
            [return: MarshalAs (UnmanagedType.I4)]
            public static extern int wimlib_reference_resource_files (WIMStruct wim, string[] resource_wimfiles_or_globs, uint count, int ref_flags, int open_flags);

            [DllImport (WimLibDllName, CallingConvention = WimLibCallingConvention, CharSet = WimLibCharSet, SetLastError = true)]
            [return: MarshalAs (UnmanagedType.I4)]
            public static extern int wimlib_export_image (WIMStruct src_wim, int src_image, WIMStruct dest_wim, string dest_name, string dest_description, int export_flags);

            [DllImport (WimLibDllName, CallingConvention = WimLibCallingConvention, CharSet = WimLibCharSet, SetLastError = true)]
            [return: MarshalAs (UnmanagedType.I4)]
            public static extern int wimlib_create_new_wim (wimlib_compression_type ctype, out WIMStruct wim_ret);

            [DllImport (WimLibDllName, CallingConvention = WimLibCallingConvention, CharSet = WimLibCharSet, SetLastError = true)]
            [return: MarshalAs (UnmanagedType.SysInt)]
            public static extern IntPtr wimlib_get_error_string (int code);

            [DllImport (WimLibDllName, CallingConvention = WimLibCallingConvention, CharSet = WimLibCharSet, SetLastError = true)]
            [return: MarshalAs (UnmanagedType.U4)]
            public static extern int wimlib_write (WIMStruct wim, string path, int image, int write_flags, uint num_threads = 0);

            [DllImport (WimLibDllName, CallingConvention = WimLibCallingConvention, CharSet = WimLibCharSet, SetLastError = true)]
            [return: MarshalAs (UnmanagedType.U4)]
            public static extern int wimlib_set_output_compression_type (WIMStruct wim, int ctype);

            [DllImport (WimLibDllName, CallingConvention = WimLibCallingConvention, CharSet = WimLibCharSet, SetLastError = true)]
            public static extern void wimlib_register_progress_function (WIMStruct wim, [In, Out] IntPtr progfunc, [In, Out] IntPtr progctx);

            [DllImport (WimLibDllName, CallingConvention = WimLibCallingConvention, CharSet = WimLibCharSet, SetLastError = true)]
            public static extern void wimlib_free (IntPtr wim);

            [DllImport (WimLibDllName, CallingConvention = WimLibCallingConvention, CharSet = WimLibCharSet, SetLastError = true)]
            [return: MarshalAs (UnmanagedType.I4)]
            public static extern int wimlib_extract_image (WIMStruct wim, int image, [MarshalAs (UnmanagedType.LPWStr)] string target, int extract_flags);

            [DllImport (WimLibDllName, CallingConvention = WimLibCallingConvention, CharSet = WimLibCharSet, SetLastError = true)]
            [return: MarshalAs (UnmanagedType.I4)]
            public static extern int wimlib_extract_paths (WIMStruct wim, int image, [MarshalAs (UnmanagedType.LPWStr)] string target, [MarshalAs (UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 4)] string[] paths, int num_paths, int extract_flags);

            [DllImport (WimLibDllName, CallingConvention = WimLibCallingConvention, CharSet = WimLibCharSet, SetLastError = true)]
            [return: MarshalAs (UnmanagedType.I4)]
            public static extern int wimlib_update_image (WIMStruct wim, int image, IntPtr cmds, int num_cmds, int update_flags);

            [DllImport (WimLibDllName, CallingConvention = WimLibCallingConvention, CharSet = WimLibCharSet, SetLastError = true)]
            [return: MarshalAs (UnmanagedType.I4)]
            public static extern int wimlib_overwrite (WIMStruct wim, int write_flags, uint num_threads);

            [DllImport (WimLibDllName, CallingConvention = WimLibCallingConvention, CharSet = WimLibCharSet, SetLastError = true)]
            [return: MarshalAs (UnmanagedType.I4)]
            public static extern int wimlib_add_image (WIMStruct wim, string source, string name, string config_file, int add_flags);

            [DllImport (WimLibDllName, CallingConvention = WimLibCallingConvention, CharSet = WimLibCharSet, SetLastError = true)]
            [return: MarshalAs (UnmanagedType.I4)]
            public static extern int wimlib_set_default_compression_level (int ctype, uint compression_level);

            [DllImport (WimLibDllName, CallingConvention = WimLibCallingConvention, CharSet = WimLibCharSet, SetLastError = true)]
            [return: MarshalAs (UnmanagedType.I4)]
            public static extern int wimlib_set_image_property (WIMStruct wim, int image, [MarshalAs (UnmanagedType.LPWStr)] string property_name, [MarshalAs (UnmanagedType.LPWStr)] string property_value);

            [DllImport (WimLibDllName, CallingConvention = WimLibCallingConvention, CharSet = WimLibCharSet, SetLastError = true)]
            [return: MarshalAs (UnmanagedType.I4)]
            public static extern int wimlib_global_init (int init_flags);

            [DllImport (WimLibDllName, CallingConvention = WimLibCallingConvention, CharSet = WimLibCharSet, SetLastError = true)]
            public static extern void wimlib_global_cleanup ();
        }
        #endregion

        #region Native_Structures
        /// <summary>
        /// The field order and sizes must match the native structure exactly, because the struct is
        /// filled by an out parameter of wimlib_get_wim_info.
        /// </summary>
        [StructLayout (LayoutKind.Sequential, CharSet = WimLibCharSet)]
        public struct WIM_INFO
        {
            // WIM's globally unique identifier.
            public Guid guid;

            // Number of images in the WIM.
            public uint image_count;

            // 1-based index of bootable image in the WIM, or 0 if no image is bootable.
            public uint boot_index;

            // Version of the WIM file.
            public uint wim_version;

            // Chunk size used for compression.
            public uint chunk_size;

            // For split WIMs, the 1-based index of this part within the split WIM;
            // otherwise 1.
            public ushort part_number;

            // For split WIMs, the total number of parts in the split WIM; otherwise 1.
            public ushort total_parts;

            // One of the WIMLIB_COMPRESSION_TYPE_* constants that indicates the
            // compression type used in this WIM.
            public uint compression_type;

            // Size of the WIM file in bytes, excluding the XML data and integrity
            // table.
            public ulong total_bytes;

            // The native one-bit flags below, packed from bit 0 up into one 32-bit word.
            private uint flags;

            // Nonzero iff this WIM has an integrity table. 
            public uint has_integrity_table => flags & 1;

            // Nonzero iff this WIM was opened from a file.  If 0, every image in
            // this WIM will be empty.
            public uint opened_from_file => (flags >> 1) & 1;

            // Nonzero iff this WIM file is considered readonly for any reason
            public uint is_readonly => (flags >> 2) & 1;

            /// <summary>
            /// This is nonzero if the WIM has reparse-point fixups enabled.
            /// </summary>
            public uint has_rpfix => (flags >> 3) & 1;

            // 1 if the WIM is marked as read-only
            public uint is_marked_readonly => (flags >> 4) & 1;

            // 1 if the WIM is part of a spanned set.
            public uint spanned => (flags >> 5) & 1;

            /// <summary>
            /// This is nonzero if a write to the WIM is in progress.
            /// </summary>
            public uint write_in_progress => (flags >> 6) & 1;

            // 1 if the WIM is considered metadata only
            public uint metadata_only => (flags >> 7) & 1;

            // 1 if the WIM is considered resource only
            public uint resource_only => (flags >> 8) & 1;

            // 1 if the WIM is considered pipable
            public uint pipable => (flags >> 9) & 1;

            // Reserved flags: the top 22 bits.
            public uint reserved_flags => flags >> 10;

            // Reserved space in the header.  Set to 0.
            [MarshalAs (UnmanagedType.ByValArray, SizeConst = 9)]
            public uint[] reserved;
        }

        public struct wimlib_add_command
        {
            public IntPtr fs_source_path;

            public IntPtr wim_target_path;

            public IntPtr config_file; // NULL means use default config

            public int add_flags;
        }

        enum wimlib_compression_type : int
        {
            WIMLIB_COMPRESSION_TYPE_NONE = 0,
            WIMLIB_COMPRESSION_TYPE_XPRESS = 1,
            WIMLIB_COMPRESSION_TYPE_LZX = 2,
            WIMLIB_COMPRESSION_TYPE_LZMS = 3
        }

        public struct wimlib_delete_command
        {
            public IntPtr wim_path;

            public int delete_flags;
        }

        /// <summary>
        /// All members share offset 0, as in a C union. Which member is valid depends on the
        /// wimlib_progress_msg that comes with the callback.
        /// </summary>
        [StructLayout (LayoutKind.Explicit, CharSet = WimLibCharSet)]
        public struct wimlib_progress_info
        {
            #region Unions

            [FieldOffset (0)]
            [MarshalAs (UnmanagedType.Struct)]
            public wimlib_progress_info_write_streams write_streams;

            [FieldOffset (0)]
            [MarshalAs (UnmanagedType.Struct)]
            public wimlib_progress_info_scan scan;

            [FieldOffset (0)]
            [MarshalAs (UnmanagedType.Struct)]
            public wimlib_progress_info_extract extract;

            [FieldOffset (0)]
            [MarshalAs (UnmanagedType.Struct)]
            public wimlib_progress_info_rename rename;

            [FieldOffset (0)]
            [MarshalAs (UnmanagedType.Struct)]
            public wimlib_progress_info_update update;

            [FieldOffset (0)]
            [MarshalAs (UnmanagedType.Struct)]
            public wimlib_progress_info_integrity integrity;

            [FieldOffset (0)]
            [MarshalAs (UnmanagedType.Struct)]
            public wimlib_progress_info_split split;

            [FieldOffset (0)]
            [MarshalAs (UnmanagedType.Struct)]
            public wimlib_progress_info_replace replace;

            [FieldOffset (0)]
            [MarshalAs (UnmanagedType.Struct)]
            public wimlib_progress_info_wimboot_exclude wimboot_exclude;

            [FieldOffset (0)]
            [MarshalAs (UnmanagedType.Struct)]
            public wimlib_progress_info_unmount unmount;

            [FieldOffset (0)]
            [MarshalAs (UnmanagedType.Struct)]
            public wimlib_progress_info_done_with_file done_with_file;

            [FieldOffset (0)]
            [MarshalAs (UnmanagedType.Struct)]
            public wimlib_progress_info_verify_image verify_image;

            [FieldOffset (0)]
            [MarshalAs (UnmanagedType.Struct)]
            public wimlib_progress_info_verify_streams verify_streams;

            [FieldOffset (0)]
            [MarshalAs (UnmanagedType.Struct)]
            public wimlib_progress_info_test_file_exclusion test_file_exclusion;

            [FieldOffset (0)]
            [MarshalAs (UnmanagedType.Struct)]
            public wimlib_progress_info_handle_error handle_error;
            #endregion

            #region Structures
            public struct wimlib_progress_info_done_with_file
            {
                //Path to the file whose data has been written.
                public IntPtr path_to_file;
            }

            public struct wimlib_progress_info_extract
            {
                // The 1-based index of the image from which files are being extracted
                public uint image;

                // Extraction flags being used
                public uint extract_flags;

                // The path to the WIM file from which files are being extracted
                public IntPtr wimfile_name;

                public IntPtr image_name;

                // Directory or NTFS volume to which the files are being extracted
                public IntPtr target;

                public IntPtr reserved;

                // Approximate number of bytes of file data that will be extracted,
                // not counting file data that did not change from the existing data
                // on the disk.
                public ulong total_bytes;

                // Number of bytes of file data that have been extracted so far.
                // This number will be updated as data is being extracted.
                public ulong completed_bytes;

                // Number of (not necessarily unique) streams that will be extracted
                public ulong total_streams;

                // Number of (not necessarily unique) streams that have been
                // extracted so far
                public ulong completed_streams;

                // Part number of the split WIM being extracted
                public uint part_number;

                // Total number of parts in the split WIM
                public uint total_parts;

                // GUID of the split WIM being extracted
                public Guid guid;

                public ulong current_file_count;
                public ulong end_file_count;
            }

            public struct wimlib_progress_info_handle_error
            {
                public IntPtr path;
                public int error_code;
                // A one-byte C bool.
                [MarshalAs (UnmanagedType.U1)]
                public bool will_ignore;
            }

            public struct wimlib_progress_info_integrity
            {
                // Approximate number of bytes that will be read while calculating the
                // integrity table.
                public ulong total_bytes;

                // Number of bytes that have been read so far while calculating the
                // integrity table.
                public ulong completed_bytes;

                // Number of chunks that the checksummed region in the "resource
                // section" of the WIM file has been divided into. 
                public uint total_chunks;

                //Number of chunks that have been checksummed so far.  
                public uint completed_chunks;

                // Size of the chunks used to checksum the resource section of
                // the WIM file.
                public uint chunk_size;

                // Path to the file that is being checked.
                public IntPtr filename;
            }

            public struct wimlib_progress_info_rename
            {
                // Previous name of the file in the WIM image.
                public IntPtr from;

                // New name of the file in the WIM image.
                public IntPtr to;
            }

            public struct wimlib_progress_info_replace
            {
                public IntPtr path_in_wim;
            }

            #region wimlib_progress_info_scan
            /// <summary>
            /// The fields follow one another as in the native struct, so pointers take the
            /// process's pointer size. wim_target_path and symlink_target share one native slot.
            /// </summary>
            [StructLayout (LayoutKind.Sequential)]
            public struct wimlib_progress_info_scan
            {
                //Path to the directory being scanned.
                public IntPtr source;

                // Filesystem path to the file or directory that has been scanned.  
                public IntPtr cur_path;

                public int status;

                // Destination path in the WIM image.
                public IntPtr wim_target_path;

                // If the file is a symbolic link being archived as a symbolic link, the
                // target of the symbolic link.  Otherwise NULL.
                public IntPtr symlink_target => wim_target_path;

                //Number of directories scanned so far, including the root directory
                //but excluding any unsupported/excluded directories and their children.
                public ulong num_dirs_scanned;

                // Number of non-directories scanned so far, excluding any
                // unsupported/excluded files.
                public ulong num_nondirs_scanned;

                // Number of bytes of file contents detected so far, excluding any
                // unsupported/ excluded files.
                public ulong num_bytes_scanned;
            }
            #endregion

            public struct wimlib_progress_info_split
            {
                // Approximate number of bytes of data that will need to be written to
                // the output split WIM parts.
                public ulong total_bytes;

                // Number of bytes that have been written so far.
                public ulong completed_bytes;

                // Number of split WIM parts that have been finished.
                public uint cur_part_number;

                // Estimated total number of split wim parts that will be output.
                public uint total_parts;

                // Filename of split WIM part that has been started.
                public IntPtr part_name;
            }

            public struct wimlib_progress_info_test_file_exclusion
            {
                public IntPtr path;
                // A one-byte C bool.
                [MarshalAs (UnmanagedType.U1)]
                public bool will_exclude;
            }

            public struct wimlib_progress_info_unmount
            {
                public IntPtr mountpoint;
                public IntPtr mounted_wim;
                public uint mounted_image;
                public uint mount_flags;
                public uint unmount_flags;
            }

            public struct wimlib_progress_info_update
            {
                // Pointer to the update command that is about to be or has been executed.
                public IntPtr command;

                // Number of update commands that have been completed so far.
                public UIntPtr completed_commands;

                // Number of update commands in the update command list;
                // equal to the @num_cmds argument to wimlib_update_image(). 
                public UIntPtr total_commands;
            }

            public struct wimlib_progress_info_verify_image
            {
                public IntPtr wimfile;

                public uint total_images;

                public uint current_image;
            }

            public struct wimlib_progress_info_verify_streams
            {
                public IntPtr wimfile;
                public ulong total_streams;
                public ulong total_bytes;
                public ulong completed_streams;
                public ulong completed_bytes;
            }

            public struct wimlib_progress_info_wimboot_exclude
            {
                public IntPtr path_in_wim;
                public IntPtr extraction_path;
            }

            public struct wimlib_progress_info_write_streams
            {
                public ulong total_bytes;
                public ulong total_streams;
                public ulong completed_bytes;
                public ulong completed_streams;
                public uint num_threads;
                public int compression_type;
                public uint total_parts;
                public uint completed_parts;
            }
            #endregion
        }

        public enum wimlib_progress_msg : int
        {
            WIMLIB_PROGRESS_MSG_EXTRACT_IMAGE_BEGIN = 0,
            WIMLIB_PROGRESS_MSG_EXTRACT_TREE_BEGIN = 1,
            WIMLIB_PROGRESS_MSG_EXTRACT_FILE_STRUCTURE = 3,
            WIMLIB_PROGRESS_MSG_EXTRACT_STREAMS = 4,
            WIMLIB_PROGRESS_MSG_EXTRACT_SPWM_PART_BEGIN = 5,
            WIMLIB_PROGRESS_MSG_EXTRACT_METADATA = 6,
            WIMLIB_PROGRESS_MSG_EXTRACT_IMAGE_END = 7,
            WIMLIB_PROGRESS_MSG_EXTRACT_TREE_END = 8,
            WIMLIB_PROGRESS_MSG_SCAN_BEGIN = 9,
            WIMLIB_PROGRESS_MSG_SCAN_DENTRY = 10,
            WIMLIB_PROGRESS_MSG_SCAN_END = 11,
            WIMLIB_PROGRESS_MSG_WRITE_STREAMS = 12,
            WIMLIB_PROGRESS_MSG_WRITE_METADATA_BEGIN = 13,
            WIMLIB_PROGRESS_MSG_WRITE_METADATA_END = 14,
            WIMLIB_PROGRESS_MSG_RENAME = 15,
            WIMLIB_PROGRESS_MSG_VERIFY_INTEGRITY = 16,
            WIMLIB_PROGRESS_MSG_CALC_INTEGRITY = 17,
            WIMLIB_PROGRESS_MSG_SPLIT_BEGIN_PART = 19,
            WIMLIB_PROGRESS_MSG_SPLIT_END_PART = 20,
            WIMLIB_PROGRESS_MSG_UPDATE_BEGIN_COMMAND = 21,
            WIMLIB_PROGRESS_MSG_UPDATE_END_COMMAND = 22,
            WIMLIB_PROGRESS_MSG_REPLACE_FILE_IN_WIM = 23,
            WIMLIB_PROGRESS_MSG_WIMBOOT_EXCLUDE = 24,
            WIMLIB_PROGRESS_MSG_UNMOUNT_BEGIN = 25,
            WIMLIB_PROGRESS_MSG_DONE_WITH_FILE = 26,
            WIMLIB_PROGRESS_MSG_BEGIN_VERIFY_IMAGE = 27,
            WIMLIB_PROGRESS_MSG_END_VERIFY_IMAGE = 28,
            WIMLIB_PROGRESS_MSG_VERIFY_STREAMS = 29,
            WIMLIB_PROGRESS_MSG_TEST_FILE_EXCLUSION = 30,
            WIMLIB_PROGRESS_MSG_HANDLE_ERROR = 31,
        }

        /// <summary>
        /// The callback returns one of these values. ABORT asks the native side to stop the
        /// operation.
        /// </summary>
        public enum wimlib_progress_status : uint
        {
            WIMLIB_PROGRESS_STATUS_CONTINUE = 0, // Успешное завершение функции прогресса
            WIMLIB_PROGRESS_STATUS_ABORT = 1 // Отмена
        }

        /// <summary>
        /// wimlib's progress callback: info points to a wimlib_progress_info, progctx is the
        /// context that was registered with the callback.
        /// </summary>
        [UnmanagedFunctionPointer (WimLibCallingConvention)]
        public delegate wimlib_progress_status wimlib_progress_func_t (wimlib_progress_msg msg_type, IntPtr info, IntPtr progctx);

        public struct wimlib_rename_command
        {
            public IntPtr wim_source_path;

            public IntPtr wim_target_path;

            public int rename_flags;
        }

        /// <summary>
        /// op sits at offset 0, and the command body union sits at offset 8. That offset is where
        /// the payload begins in memory for every op.
        /// </summary>
        [StructLayout (LayoutKind.Explicit)]
        public struct wimlib_update_command
        {
            [FieldOffset (0)]
            public wimlib_update_op op;

            /// <summary>
            /// Only the member that matches op is meaningful. add, delete_ and rename overlap.
            /// </summary>
            [FieldOffset (8)]
            public wimlib_add_command add;

            [FieldOffset (8)]
            public wimlib_delete_command delete_;

            [FieldOffset (8)]
            public wimlib_rename_command rename;
        }

        public enum wimlib_update_op : int
        {
            WIMLIB_UPDATE_OP_ADD = 0,
            WIMLIB_UPDATE_OP_DELETE = 1,
            WIMLIB_UPDATE_OP_RENAME = 2
        }
        #endregion
    }
}
