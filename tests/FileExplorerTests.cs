/*
 * Tests the file explorer requests: the answer parsers on hand-built packages, a full write, read,
 * rename, copy and remove cycle against the test device's folder, and how a not-found error
 * reaches the caller.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

using BrineVex.Packets;
using static BrineVex.Stream.GALMERIX_Stream;

namespace BrineVex.Tests
{
	[Collection("Device")]
	public class FileExplorerTests
	{
		private DeviceFixture _device;

		public FileExplorerTests(DeviceFixture device)
		{
			_device = device;
		}

		private static CPackage _Answer(ECommand command, params byte[][] datas)
		{
			// Builds an ACKEND answer of the kind the parsers expect from the device, without any
			// link.
			return new CPackage(EID.ACKEND, EDirection.OUT, command, datas);
		}

		[Fact]
		public void PayloadsAreReadAndShortAnswersRejected()
		{
			// Two entries are hand-encoded here; the assertions below give what they must parse
			// to, including a non-ASCII name.
			byte[] listing = new byte[] { 0x10, 0, 0, 0, 0, 100, 0, 0, 0 }
				.Concat(GALMERIX_FileExplorerPackets.Text("logs", true))
				.Concat(new byte[] { 0x01, 0x39, 0x30, 0, 0, 0x00, 0x5E, 0xD0, 0xB2 })
				.Concat(GALMERIX_FileExplorerPackets.Text("файл.txt", true)).ToArray();
			var entries = GALMERIX_FileExplorerPackets.ReadDirectoryContent(_Answer(ECommand.UCFE_GET_DIRECTORY_CONTENT, listing));

			Assert.Equal(new[] { "logs", "файл.txt" }, entries.Select(e => e.Name));
			Assert.True(entries[0].IsFolder && !entries[0].IsReadOnly);
			Assert.True(!entries[1].IsFolder && entries[1].IsReadOnly);
			Assert.Equal(12345u, entries[1].Size);
			Assert.Equal(new DateTime(2065, 1, 24, 5, 20, 0, DateTimeKind.Utc), entries[1].Time);
			// Volume names come back as one text separated by NUL characters and are split into an
			// array.
			Assert.Equal(new[] { "DF", "SD" }, GALMERIX_FileExplorerPackets.ReadTexts(_Answer(ECommand.UCFE_GET_VOLUMES, GALMERIX_FileExplorerPackets.Text("DF\0SD", true))));

			// Dropping the last byte must make the parser throw rather than return a truncated
			// entry list.
			Assert.Throws<CResponseInvalidDataLengthException>(() =>
				GALMERIX_FileExplorerPackets.ReadDirectoryContent(_Answer(ECommand.UCFE_GET_DIRECTORY_CONTENT, listing.Take(listing.Length - 1).ToArray())));
			uint total, free;
			// An answer of seven bytes is too short for the volume info parser, which must throw.
			Assert.Throws<CResponseInvalidDataLengthException>(() =>
				GALMERIX_FileExplorerPackets.ReadVolumeInfo(_Answer(ECommand.UCFE_GET_VOLUME_INFO, new byte[7]), out total, out free));
		}

		[Fact]
		public void FilesAreListedWrittenReadRenamedCopiedAndRemoved()
		{
			_device.Connect();
			byte[] content = new byte[10000];
			// A fixed seed gives the same 10000 bytes on each run.
			new Random(7).NextBytes(content);

			GALMERIX_FileExplorerPackets.WriteFile("DF:/data.bin", content);
			// The device writes into its own folder, so the file is checked on disk as well as
			// read back.
			Assert.Equal(content, File.ReadAllBytes(Path.Combine(_device.Folder, "DF", "data.bin")));
			Assert.Equal(content, GALMERIX_FileExplorerPackets.ReadFile("DF:/data.bin"));
			Assert.Contains(GALMERIX_FileExplorerPackets.GetDirectoryContent("DF:/"), e => e.Name == "data.bin" && e.Size == 10000);

			GALMERIX_FileExplorerPackets.RenameOrMove("DF:/data.bin", "DF:/moved.bin");
			// A copy across volumes keeps the source, and the DF listing then holds only the
			// renamed file.
			GALMERIX_FileExplorerPackets.CopyOrMove("DF:/moved.bin", "SD:/copy.bin", false);
			Assert.Equal(new[] { "moved.bin" }, GALMERIX_FileExplorerPackets.GetDirectoryContent("DF:/").Select(e => e.Name));
			Assert.Equal(content, GALMERIX_FileExplorerPackets.ReadFile("SD:/copy.bin"));

			GALMERIX_FileExplorerPackets.Remove("DF:/moved.bin");
			GALMERIX_FileExplorerPackets.Remove("SD:/copy.bin");
			// Both volumes end empty, leaving the shared folder clean for the other tests.
			Assert.Empty(GALMERIX_FileExplorerPackets.GetDirectoryContent("DF:/"));
			Assert.Empty(GALMERIX_FileExplorerPackets.GetDirectoryContent("SD:/"));
		}

		[Fact]
		public void NotFoundSurfacesAsNacHighWithItsText()
		{
			_device.Connect();
			// Removing a missing file makes the device answer NACHIGH; both its text and the
			// command name surface in the exception.
			CResponseNacHighException exception = Assert.Throws<CResponseNacHighException>(() => GALMERIX_FileExplorerPackets.Remove("DF:/missing.txt"));
			Assert.Equal("Not found", exception.NacHigh);
			Assert.Equal("Response error NACHIGH Not found for UCFE_REMOVE", exception.Message);
		}
	}
}
