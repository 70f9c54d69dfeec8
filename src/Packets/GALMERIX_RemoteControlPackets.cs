using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace BrineVex.Packets
{
	public static class GALMERIX_RemoteControlPackets
	{
		/// <summary>
		/// Reads an ASYNCRC_SCREEN_FRAME payload: ushort width, ushort height, then the rows top to
		/// bottom, each (width+7)/8 bytes, leftmost pixel in the highest bit, 1 = ink. Returns
		/// null for a payload shorter than its size says.
		/// </summary>
		public static Bitmap DecodeScreenFrame(byte[] data, Color back_color, Color fore_color)
		{
			if (data.Length < 4)
				return null;
			int width  = BitConverter.ToUInt16(data, 0);
			int height = BitConverter.ToUInt16(data, 2);
			int row_length = (width + 7) / 8;
			if (width == 0 || height == 0 || data.Length < 4 + row_length * height)
				return null;

			Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format1bppIndexed);
			ColorPalette palette = bitmap.Palette;
			palette.Entries[0] = back_color;
			palette.Entries[1] = fore_color;
			bitmap.Palette = palette;

			BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
			for (int y = 0; y < height; y++)
				Marshal.Copy(data, 4 + y * row_length, bits.Scan0 + y * bits.Stride, row_length);
			bitmap.UnlockBits(bits);
			return bitmap;
		}
	}
}
