/*
 * Checks that each IMAPI sink helper passes the sender and arguments of a COM event straight to
 * the delegate assigned to it, one delegate per event, and that a missing delegate is tolerated.
 * The sender is null in every call, since only forwarding is checked.
 */
using System.Collections.Generic;
using Storage.Interop.IMAPIv2;
using Storage.Interop.IMAPIv2FileSystem;
using Xunit;

namespace Tests
{
	public class SinkHelperTests
	{
		// Stands for the event arguments that IMAPI2 hands to the sinks.
		private sealed class EventArgs : IDiscFormat2DataEventArgs, IDiscFormat2RawCDEventArgs, IDiscFormat2TrackAtOnceEventArgs, IWriteEngine2EventArgs
		{
		}

		[Fact]
		public void ProgressSinksHandSenderAndArgumentsToUpdateDelegate()
		{
			// One object implements all four event-argument interfaces, so the same instance can
			// be checked as forwarded by each of the four sinks.
			var args = new EventArgs();
			var calls = new List<object[]>();

			new DiscFormat2Data_SinkHelper { UpdateDelegate = (s, a) => calls.Add(new object[] { s, a }) }.Update(null, args);
			new DiscFormat2RawCD_SinkHelper { UpdateDelegate = (s, a) => calls.Add(new object[] { s, a }) }.Update(null, args);
			new DiscFormat2TrackAtOnce_SinkHelper { UpdateDelegate = (s, a) => calls.Add(new object[] { s, a }) }.Update(null, args);
			new WriteEngine2_SinkHelper { UpdateDelegate = (s, a) => calls.Add(new object[] { s, a }) }.Update(null, args);
			// The erase sink takes ints, and the boxed 12 and 345 compare equal to the int
			// literals in the expected array.
			new DiscFormat2Erase_SinkHelper { UpdateDelegate = (s, e, t) => calls.Add(new object[] { s, e, t }) }.Update(null, 12, 345);

			Assert.Equal(5, calls.Count);
			// The first four entries come from the argument-object sinks and the fifth from erase.
			Assert.All(calls.GetRange(0, 4), c => Assert.Equal(new object[] { null, args }, c));
			Assert.Equal(new object[] { null, 12, 345 }, calls[4]);
		}

		[Fact]
		public void DiscMasterSinkHandsEachNotificationToItsOwnDelegate()
		{
			var added = new List<string>();
			var removed = new List<string>();
			var sink = new DiscMaster2Events_SinkHelper
			{
				NotifyDeviceAddedDelegate = (s, id) => added.Add(id),
				NotifyDeviceRemovedDelegate = (s, id) => removed.Add(id)
			};

			sink.NotifyDeviceAdded(null, "drive-1");
			sink.NotifyDeviceRemoved(null, "drive-2");

			Assert.Equal(new[] { "drive-1" }, added);
			Assert.Equal(new[] { "drive-2" }, removed);
		}

		[Fact]
		public void DiscMasterSinkIgnoresNotificationWithoutDelegate()
		{
			// No delegates are set, so the test passes as long as neither call throws.
			var sink = new DiscMaster2Events_SinkHelper();

			sink.NotifyDeviceAdded(null, "drive-1");
			sink.NotifyDeviceRemoved(null, "drive-1");
		}

		[Fact]
		public void FileSystemImageSinksHandArgumentsOn()
		{
			object[] update = null;
			object[] import = null;
			var image = new DFileSystemImage_SinkHelper { UpdateDelegate = (s, f, c, t) => update = new object[] { f, c, t } };
			var importer = new DFileSystemImageImport_SinkHelper
			{
				UpdateImportDelegate = (s, fs, item, di, dt, fi, ft) => import = new object[] { fs, item, di, dt, fi, ft }
			};

			// The ints 16 and 2048 widen to the long parameters, so the handler boxes longs and
			// the expected values need the L suffix to compare equal.
			image.Update(null, @"\boot\etfsboot.com", 16, 2048);
			importer.UpdateImport(null, FileSystems.ISO9660 | FileSystems.Joliet, @"\sources", 3, 7, 40, 90);

			Assert.Equal(new object[] { @"\boot\etfsboot.com", 16L, 2048L }, update);
			Assert.Equal(new object[] { FileSystems.ISO9660 | FileSystems.Joliet, @"\sources", 3L, 7L, 40L, 90L }, import);
		}
	}
}
