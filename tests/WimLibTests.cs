/*
 * Exercises the WimLib wrapper end to end against the native library. Most tests build a small
 * folder in their own temp directory, capture it into a WIM, and then open, inspect, extract,
 * export or update that WIM. A shared progress callback records every message and keeps copies of
 * the scan-end and update-end infos, which tests read after the call returns. The constructor
 * creates the directory and Dispose removes it, so each test starts with an empty folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using UUP_Toolkit_Source.WIMLIB;
using Xunit;

namespace Tests
{
    public class WimLibTests : IDisposable
    {
        /// <summary>
        /// -1 asks WriteImage for every image in the WIM.
        /// </summary>
        private const int AllImages = -1;
        private const int CheckIntegrity = 1;       // WIMLIB_WRITE_FLAG_ and WIMLIB_OPEN_FLAG_CHECK_INTEGRITY
        private const int SkipExternalWims = 0x200; // WIMLIB_WRITE_FLAG_SKIP_EXTERNAL_WIMS
        private const int Lzx = 2;                  // WIMLIB_COMPRESSION_TYPE_LZX
        private const int Verbose = 4;              // WIMLIB_ADD_FLAG_VERBOSE: scan progress counts each file

        private const string DebugCopy = @"D:\buffer_1.txt";  // where GetImageXML must not write

        /// <summary>
        /// A fresh GUID-named folder for each test instance keeps repeated or parallel tests from
        /// sharing files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly List<WimLib.wimlib_progress_msg> messages = new List<WimLib.wimlib_progress_msg>();
        // The last scan and update progress infos, as a callback reads them.
        private readonly Dictionary<WimLib.wimlib_progress_msg, WimLib.wimlib_progress_info> infos = new Dictionary<WimLib.wimlib_progress_msg, WimLib.wimlib_progress_info>();
        /// <summary>
        /// Held in a field so the delegate stays reachable for as long as the test may have the
        /// native library call it.
        /// </summary>
        private readonly WimLib.wimlib_progress_func_t progress;

        public WimLibTests()
        {
            Directory.CreateDirectory(dir);
            progress = (msg, info, ctx) =>
            {
                messages.Add(msg);
                // Only these two messages are copied out. The struct is read from the pointer
                // during the call, and a later message of the same kind replaces the stored copy.
                if (msg == WimLib.wimlib_progress_msg.WIMLIB_PROGRESS_MSG_SCAN_END || msg == WimLib.wimlib_progress_msg.WIMLIB_PROGRESS_MSG_UPDATE_END_COMMAND)
                    infos[msg] = Marshal.PtrToStructure<WimLib.wimlib_progress_info>(info);
                return WimLib.wimlib_progress_status.WIMLIB_PROGRESS_STATUS_CONTINUE;
            };
        }

        public void Dispose()
        {
            // The recursive delete removes every WIM and extracted folder the test made.
            Directory.Delete(dir, true);
        }

        private string Write(string path, string text)
        {
            path = Path.Combine(dir, path);
            // Creates parent folders such as src/sub before writing.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        // Captures a folder of a.txt, b.txt and sub/c.txt into an LZX-compressed WIM with an integrity table.
        private string Capture(string name)
        {
            Write("src/a.txt", "alpha");
            Write("src/b.txt", "beta");
            Write("src/sub/c.txt", "gamma");
            string path = Path.Combine(dir, name);
            // Disposing the handle releases the native WIM through WimLib.CloseHandle after it is
            // written.
            using (WIMStruct wim = WimLib.CreateImage())
            {
                Assert.Equal(0, WimLib.SetCompression(wim, Lzx, 50));
                // Registered before AddImage so the scan messages reach the callback.
                WimLib.Reg(wim, progress, this);
                Assert.Equal(0, WimLib.AddImage(wim, Path.Combine(dir, "src"), "Base", null, Verbose));
                // Image 1 is the one just added, since the new WIM starts empty.
                Assert.Equal(0, WimLib.SetImageProperty(wim, 1, "DESCRIPTION", "Test image"));
                Assert.Equal(0, WimLib.WriteImage(wim, path, AllImages, CheckIntegrity));
            }
            return path;
        }

        private WIMStruct Open(string path, int flags = 0)
        {
            return WimLib.OpenImageWithProgress(path, flags, progress, this);
        }

        private static WimLib.ImageInfo[] Images(WIMStruct wim)
        {
            // Parses the image XML into objects so tests can read names, descriptions and counts.
            return WimLib.Utils<WimLib.WIM>.XmlToObject(WimLib.GetImageXML(wim)).Images;
        }

        private string Read(string path)
        {
            return File.ReadAllText(Path.Combine(dir, path));
        }

        [Fact]
        public void CaptureWritesFolderIntoWim()
        {
            string path = Capture("capture.wim");

            Assert.Contains(WimLib.wimlib_progress_msg.WIMLIB_PROGRESS_MSG_WRITE_STREAMS, messages);
            WimLib.wimlib_progress_info.wimlib_progress_info_scan scan = infos[WimLib.wimlib_progress_msg.WIMLIB_PROGRESS_MSG_SCAN_END].scan;
            // The scan counted src and sub as 2 directories, the three text files as
            // non-directories, and 5+4+5 = 14 bytes for alpha, beta and gamma.
            Assert.Equal(2ul, scan.num_dirs_scanned);
            Assert.Equal(3ul, scan.num_nondirs_scanned);
            Assert.Equal(14ul, scan.num_bytes_scanned);
            using (WIMStruct wim = Open(path))
            {
                Assert.Equal((uint)Lzx, WimLib.GetImageInfo(wim).compression_type);
                WimLib.ImageInfo image = Images(wim).Single();
                Assert.Equal("Base", image.Name);
                Assert.Equal("Test image", image.Description);
            }
        }

        [Fact]
        public void OpenReadsImageCountNameAndCounts()
        {
            string path = Capture("open.wim");
            // Clearing drops the capture's messages, so the integrity check below sees only those
            // from opening.
            messages.Clear();
            // Deleted first so the later File.Exists check proves GetImageXML did not create it
            // during this test.
            File.Delete(DebugCopy);

            using (WIMStruct wim = Open(path, CheckIntegrity))
            {
                Assert.Contains(WimLib.wimlib_progress_msg.WIMLIB_PROGRESS_MSG_VERIFY_INTEGRITY, messages);
                WimLib.WIM_INFO info = WimLib.GetImageInfo(wim);
                Assert.Equal(1u, info.image_count);
                Assert.Equal(1u, info.has_integrity_table);
                Assert.Equal(1u, info.opened_from_file);
                WimLib.ImageInfo image = Images(wim).Single();
                Assert.False(File.Exists(DebugCopy));
                Assert.Equal(1, image.Index);
                Assert.Equal("Base", image.Name);
                // The XML counts match the capture scan: three files and two directories.
                Assert.Equal(3, image.FileCount);
                Assert.Equal(2, image.DirCount);
            }
        }

        [Fact]
        public void OpenOfMissingFileThrowsWimlibMessage()
        {
            // A failed open surfaces as a plain Exception carrying wimlib's error text.
            var error = Assert.Throws<Exception>(() => Open(Path.Combine(dir, "missing.wim")));

            Assert.Equal("Failed to open a file", error.Message);
        }

        [Fact]
        public void ExtractWritesImageAndSinglePath()
        {
            using (WIMStruct wim = Open(Capture("extract.wim")))
            {
                Assert.Equal(0, WimLib.ExtractImage(wim, 1, Path.Combine(dir, "all")));
                // Extracting just /sub/c.txt keeps its folder path, so the "one" folder ends up
                // with that single file under sub.
                Assert.Equal(0, WimLib.ExtractFiles(wim, 1, Path.Combine(dir, "one"), new[] { "/sub/c.txt" }, 1));
            }

            Assert.Equal("alpha", Read("all/a.txt"));
            Assert.Equal("gamma", Read("all/sub/c.txt"));
            Assert.Equal(new[] { Path.Combine(dir, "one/sub/c.txt") }, Directory.GetFiles(Path.Combine(dir, "one"), "*", SearchOption.AllDirectories));
            Assert.Equal("gamma", Read("one/sub/c.txt"));
        }

        [Fact]
        public void ExportCopiesImagesIntoNewWimThatReferencesSources()
        {
            string first = Capture("first.wim"), second = Capture("second.wim");
            string delta = Path.Combine(dir, "delta.wim");
            using (WIMStruct src1 = Open(first))
            using (WIMStruct src2 = Open(second))
            using (WIMStruct dest = WimLib.CreateImage())
            {
                // This overload puts image 1 of the first WIM into dest, and the name check below
                // shows it becomes dest's image "Base".
                Assert.Equal(0, WimLib.ExtractImage(src1, 1, dest));
                Assert.Equal(0, WimLib.ExportImage(src2, 1, dest, "Copy", "Exported copy"));
                // The file data stays in the source WIMs: delta.wim holds only the images.
                Assert.Equal(0, WimLib.WriteImage(dest, delta, AllImages, SkipExternalWims));
            }

            using (WIMStruct wim = Open(delta))
            {
                WimLib.ImageInfo[] images = Images(wim);
                Assert.Equal(new[] { "Base", "Copy" }, images.Select(i => i.Name));
                Assert.Equal("Exported copy", images[1].Description);
                // Without the source WIMs to draw file data from, extracting image 2 returns a
                // non-zero code.
                Assert.NotEqual(0, WimLib.ExtractImage(wim, 2, Path.Combine(dir, "without")));

                // Naming both sources as references lets the same extraction find the data and
                // succeed.
                Assert.Equal(0, WimLib.SetReference(wim, new[] { first, second }));
                Assert.Equal(0, WimLib.ExtractImage(wim, 2, Path.Combine(dir, "with")));
            }
            Assert.Equal("beta", Read("with/b.txt"));
        }

        [Fact]
        public void ExportOfMissingImageFails()
        {
            using (WIMStruct src = Open(Capture("source.wim")))
            using (WIMStruct dest = WimLib.CreateImage())
            {
                // The source holds only one image, so index 2 does not exist and the export
                // returns a non-zero code.
                Assert.NotEqual(0, WimLib.ExportImage(src, 2, dest));
            }
        }

        [Fact]
        public void UpdateAddsDeletesAndRenamesThenOverwrites()
        {
            string path = Capture("update.wim");
            string added = Write("new.txt", "delta");
            var commands = new[]
            {
                new WimLib.wimlib_update_command
                {
                    // The three commands run in order: add new.txt, delete b.txt, then rename
                    // a.txt.
                    op = WimLib.wimlib_update_op.WIMLIB_UPDATE_OP_ADD,
                    add = new WimLib.wimlib_add_command { fs_source_path = Marshal.StringToHGlobalUni(added), wim_target_path = Marshal.StringToHGlobalUni("/new.txt") }
                },
                new WimLib.wimlib_update_command
                {
                    op = WimLib.wimlib_update_op.WIMLIB_UPDATE_OP_DELETE,
                    delete_ = new WimLib.wimlib_delete_command { wim_path = Marshal.StringToHGlobalUni("/b.txt") }
                },
                new WimLib.wimlib_update_command
                {
                    op = WimLib.wimlib_update_op.WIMLIB_UPDATE_OP_RENAME,
                    rename = new WimLib.wimlib_rename_command { wim_source_path = Marshal.StringToHGlobalUni("/a.txt"), wim_target_path = Marshal.StringToHGlobalUni("/renamed.txt") }
                }
            };
            using (WIMStruct wim = Open(path))
            {
                Assert.Equal(0, WimLib.UpdateImage(wim, 1, commands));
                // The last UPDATE_END_COMMAND info stored comes from the third command: 3 of 3
                // done, with its command pointer at the rename.
                WimLib.wimlib_progress_info.wimlib_progress_info_update update = infos[WimLib.wimlib_progress_msg.WIMLIB_PROGRESS_MSG_UPDATE_END_COMMAND].update;
                Assert.Equal(3ul, (ulong)update.completed_commands);
                Assert.Equal(3ul, (ulong)update.total_commands);
                Assert.Equal(WimLib.wimlib_update_op.WIMLIB_UPDATE_OP_RENAME, Marshal.PtrToStructure<WimLib.wimlib_update_command>(update.command).op);
                // Writes the changes back into update.wim itself, which the reopen below reads.
                Assert.Equal(0, WimLib.OverwriteImage(wim, 0));
            }

            using (WIMStruct wim = Open(path))
            {
                Assert.Equal(0, WimLib.ExtractImage(wim, 1, Path.Combine(dir, "out")));
            }
            // Lists top-level files only: b.txt was deleted, a.txt is now renamed.txt, and sub
            // holds c.txt as a folder, so it is not listed here.
            Assert.Equal(new[] { "new.txt", "renamed.txt" }, Directory.GetFiles(Path.Combine(dir, "out")).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal("delta", Read("out/new.txt"));
            Assert.Equal("alpha", Read("out/renamed.txt"));
        }

        [Fact]
        public void GetWimLibVersionGivesLibraryVersion()
        {
            // Debian's libwim15 is wimlib 1.13.6.
            Assert.Equal(new Version(1, 13, 6), WimLib.GetWimLibVersion());
        }
    }
}
