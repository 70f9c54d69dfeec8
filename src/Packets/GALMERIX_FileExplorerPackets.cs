/*
 * Builds and reads the payloads of the terminal's file commands and sends each request over
 * ChannelTerminal. Each request method packs its arguments into byte arrays and hands them to
 * _Request. A matching Read method then turns the reply's data into texts, volume sizes or
 * directory entries. ReadFile and WriteFile repeat the one UCFE_FILE_IO command chunk by chunk,
 * with the running file offset as their only state.
 */
using System;
using System.Collections.Generic;
using System.IO;

using BrineVex.Stream;
using static BrineVex.Stream.GALMERIX_Stream;

namespace BrineVex.Packets
{
	/// <summary>One entry of a directory listing.</summary>
	public class CFileEntry
	{
		/// <summary>
		/// Bit flags in the Attributes byte; IsFolder and IsReadOnly each test one, so an entry can
		/// be both.
		/// </summary>
		public const byte AttributeReadOnly = 0x01;
		public const byte AttributeFolder   = 0x10;

		public string   Name       { get; set; }
		public byte     Attributes { get; set; }
		public uint     Size       { get; set; }
		/// <summary>
		/// Built from seconds since 1970 UTC in ReadDirectoryContent, so its Kind is Utc.
		/// </summary>
		public DateTime Time       { get; set; }

		public bool IsFolder   { get { return (Attributes & AttributeFolder) != 0; } }
		public bool IsReadOnly { get { return (Attributes & AttributeReadOnly) != 0; } }
	}

	/// <summary>
	/// The terminal's file commands on ChannelTerminal. Little-endian; texts in code page 1251,
	/// ended by a zero byte where more follows; a path is "VOLUME:/folder/name". A failure comes
	/// back as NACHIGH (its code turned into text by ParseNacHigh) or NACLOW.
	/// </summary>
	public static class GALMERIX_FileExplorerPackets
	{
		public static readonly string TaskName  = "_sysFileExplorer";
		/// <summary>
		/// Bytes asked per read and sent per write; ReadFile stops at the first reply shorter than
		/// this.
		/// </summary>
		public static readonly int    ChunkSize = 4096;

		private static readonly DateTime _epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		#region Payloads
		/// <summary>
		/// The zero byte goes only where another field follows; the last text of a payload has
		/// none.
		/// </summary>
		public static byte[] Text(string text, bool zero_ended)
		{
			return GALMERIX_Stream.Encoding.GetBytes(zero_ended ? text + "\0" : text);
		}

		public static uint ToTime(DateTime time)
		{
			// Whole seconds since 1970 UTC, with any fraction dropped; 1970-01-01 00:01:30.9 UTC
			// gives 90.
			return (uint)(time.ToUniversalTime() - _epoch).TotalSeconds;
		}

		/// <summary>The text of a NACHIGH code: the first payload byte.</summary>
		public static object ParseNacHigh(byte[] data)
		{
			// An empty payload counts as code 0, which falls to the default case.
			switch (data.Length > 0 ? data[0] : 0) {
				case 1:  return GALMERIX_Localization.GetCurrentLocalization("Not found");
				case 2:  return GALMERIX_Localization.GetCurrentLocalization("Already exists");
				case 3:  return GALMERIX_Localization.GetCurrentLocalization("Folder not empty");
				case 4:  return GALMERIX_Localization.GetCurrentLocalization("Read-only");
				case 5:  return GALMERIX_Localization.GetCurrentLocalization("I/O error");
				// An unknown code shows its number: with the default language, code 7 gives "Error
				// 7", since the ` becomes {0}.
				default: return String.Format(GALMERIX_Localization.GetCurrentLocalization("Error `"), data.Length > 0 ? data[0] : 0);
			}
		}

		/// <summary>Zero-ended texts one after another.</summary>
		public static string[] ReadTexts(CPackage response)
		{
			List<string> texts = new List<string>();
			int start = 0;
			// Only texts ended by a zero are kept: "A\0\0B" gives "A" and "", and the unended "B"
			// is dropped.
			for (int i = 0; i < response.Data.Length; i++) {
				if (response.Data[i] == 0) {
					texts.Add(GALMERIX_Stream.Encoding.GetString(response.Data, start, i - start));
					start = i + 1;
				}
			}
			return texts.ToArray();
		}

		public static void ReadVolumeInfo(CPackage response, out uint total, out uint free)
		{
			// Total comes first, then free; bytes past the first 8 are ignored.
			if (response.Data.Length < 8)
				throw new CResponseInvalidDataLengthException(TaskName, response);
			total = BitConverter.ToUInt32(response.Data, 0);
			free  = BitConverter.ToUInt32(response.Data, 4);
		}

		/// <summary>Per entry: byte attributes, uint size, uint time, name zero-ended.</summary>
		public static List<CFileEntry> ReadDirectoryContent(CPackage response)
		{
			List<CFileEntry> entries = new List<CFileEntry>();
			byte[] data = response.Data;
			int offset = 0;
			while (offset < data.Length) {
				// The name starts 9 bytes into the entry, so its zero is searched from there;
				// Math.Min keeps that start within the array.
				int end = Array.IndexOf(data, (byte)0, Math.Min(offset + 9, data.Length));
				// The smallest entry is 10 bytes, an empty name plus its zero; a name "A" makes it
				// 11 with end at offset+10. A short tail or a missing zero fails the whole
				// listing.
				if (data.Length - offset < 10 || end < 0)
					throw new CResponseInvalidDataLengthException(TaskName, response);
				entries.Add(new CFileEntry {
					Attributes = data[offset],
					Size       = BitConverter.ToUInt32(data, offset + 1),
					Time       = _epoch.AddSeconds(BitConverter.ToUInt32(data, offset + 5)),
					Name       = GALMERIX_Stream.Encoding.GetString(data, offset + 9, end - offset - 9)
				});
				// The next entry begins right after the name's zero byte.
				offset = end + 1;
			}
			return entries;
		}
		#endregion

		#region Requests
		private static CPackage _Request(ECommand command, params byte[][] datas)
		{
			// Every command goes out as a REQ under this task name, with ParseNacHigh passed along
			// to turn a NACHIGH code into text.
			return GALMERIX_Stream.ChannelTerminal.Request(new CPackage(EID.REQ, EDirection.OUT, command, datas), TaskName, ParseNacHigh);
		}

		public static string[] GetVolumes()
		{
			return ReadTexts(_Request(ECommand.UCFE_GET_VOLUMES));
		}

		public static void GetVolumeInfo(string volume, out uint total, out uint free)
		{
			ReadVolumeInfo(_Request(ECommand.UCFE_GET_VOLUME_INFO, Text(volume, false)), out total, out free);
		}

		public static List<CFileEntry> GetDirectoryContent(string path)
		{
			return ReadDirectoryContent(_Request(ECommand.UCFE_GET_DIRECTORY_CONTENT, Text(path, false)));
		}

		/// <summary>Reads the whole file in chunks; a chunk shorter than asked ends it.</summary>
		public static byte[] ReadFile(string path)
		{
			MemoryStream content = new MemoryStream();
			while (true) {
				// Payload: byte 0, the offset (bytes read so far), the count, then the path. A
				// 5000-byte file takes 4096 bytes, then 904, which ends it; a length that is a
				// multiple of 4096 needs one more request that returns nothing.
				byte[] chunk = _Request(ECommand.UCFE_FILE_IO, new byte[] { 0 },
					BitConverter.GetBytes((uint)content.Length), BitConverter.GetBytes((ushort)ChunkSize), Text(path, false)).Data;
				content.Write(chunk, 0, chunk.Length);
				if (chunk.Length < ChunkSize)
					return content.ToArray();
			}
		}

		/// <summary>Writes the whole file in chunks; the first, at offset 0, creates or empties it.</summary>
		public static void WriteFile(string path, byte[] content)
		{
			int offset = 0;
			do {
				// The do-while sends one empty chunk at offset 0 for empty content, so the file
				// still gets created or emptied.
				byte[] chunk = new byte[Math.Min(ChunkSize, content.Length - offset)];
				Array.Copy(content, offset, chunk, 0, chunk.Length);
				// Payload: byte 1, the offset, the path zero-ended since data follows, then the
				// chunk.
				_Request(ECommand.UCFE_FILE_IO, new byte[] { 1 }, BitConverter.GetBytes((uint)offset), Text(path, true), chunk);
				offset += chunk.Length;
			} while (offset < content.Length);
		}

		public static void CopyOrMove(string source, string target, bool move)
		{
			// The first byte is 1 to move and 0 to copy.
			_Request(ECommand.UCFE_FILE_LOCAL_COPY_OR_MOVE, new byte[] { (byte)(move ? 1 : 0) }, Text(source, true), Text(target, false));
		}

		public static void CreateDirectory(string path)
		{
			_Request(ECommand.UCFE_CREATE_DIRECTORY, Text(path, false));
		}

		public static void RenameOrMove(string source, string target)
		{
			_Request(ECommand.UCFE_RENAME_OR_MOVE, Text(source, true), Text(target, false));
		}

		public static void Remove(string path)
		{
			_Request(ECommand.UCFE_REMOVE, Text(path, false));
		}

		public static void ChangeTimeDateAttrs(string path, DateTime time, byte attributes)
		{
			// ToTime's seconds come first, then the attribute byte, then the path.
			_Request(ECommand.UCFE_CHANGE_TIMEDATE_ATTRS, BitConverter.GetBytes(ToTime(time)), new byte[] { attributes }, Text(path, false));
		}

		public static void FormatDFAndReset()
		{
			_Request(ECommand.UCFE_FORMAT_DF_AND_RESET);
		}
		#endregion
	}
}
