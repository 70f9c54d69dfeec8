/*
 * Checks that settings write through to the current user's registry key opened here, that a value
 * stored with the wrong type reads as the default and is overwritten with it, and that a rectangle
 * round-trips.
 */
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace BrineVex.Tests
{
	public class SettingsTests
	{
		private static readonly RegistryKey _key = Registry.CurrentUser.CreateSubKey(@"Software\Drarovo\GALMERIX Commander");

		[Fact]
		public void ValueSetReachesTheRegistry()
		{
			GALMERIX_Settings.HideMainFormOnStartup = true;
			GALMERIX_Settings.FileExplorerListViewView = View.Tile;

			// A bool is stored as the number 1 and an enum value by its name.
			Assert.Equal(1, _key.GetValue("HideMainFormOnStartup"));
			Assert.Equal("Tile", _key.GetValue("FileExplorerListViewView"));
		}

		[Fact]
		public void StoredValueOfWrongTypeReadsAsDefaultAndIsReplaced()
		{
			_key.SetValue("BrokenPoint_X", "yes");
			_key.SetValue("FileExplorerEditTool", 5);

			Assert.Equal(new Point(3, 4), GALMERIX_Settings.PointGet("BrokenPoint", new Point(3, 4)));
			Assert.Equal(3, _key.GetValue("BrokenPoint_X"));
			Assert.Equal("notepad.exe", GALMERIX_Settings.FileExplorerEditTool);
			Assert.Equal("notepad.exe", _key.GetValue("FileExplorerEditTool"));
		}

		[Fact]
		public void RectangleRoundTrips()
		{
			Rectangle rectangle = new Rectangle(10, -20, 300, 400);
			GALMERIX_Settings.RectangleSet("TestWindow", rectangle);

			Assert.Equal(rectangle, GALMERIX_Settings.RectangleGet("TestWindow", Rectangle.Empty));
			// The rectangle's position reads back as a point of the same name, so both share the
			// same stored X and Y values.
			Assert.Equal(new Point(10, -20), GALMERIX_Settings.PointGet("TestWindow", Point.Empty));
		}
	}
}
