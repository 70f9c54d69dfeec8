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

			Assert.Equal(1, _key.GetValue("HideMainFormOnStartup"));
			Assert.Equal("Tile", _key.GetValue("FileExplorerListViewView"));
		}

		[Fact]
		public void StoredValueOfWrongTypeReadsAsDefaultAndIsReplaced()
		{
			_key.SetValue("ShowDebugConsoleOnStartup", "yes");
			_key.SetValue("FileExplorerEditTool", 5);

			Assert.True(GALMERIX_Settings.ShowDebugConsoleOnStartup);
			Assert.Equal(1, _key.GetValue("ShowDebugConsoleOnStartup"));
			Assert.Equal("notepad.exe", GALMERIX_Settings.FileExplorerEditTool);
			Assert.Equal("notepad.exe", _key.GetValue("FileExplorerEditTool"));
		}

		[Fact]
		public void RectangleRoundTrips()
		{
			Rectangle rectangle = new Rectangle(10, -20, 300, 400);
			GALMERIX_Settings.RectangleSet("TestWindow", rectangle);

			Assert.Equal(rectangle, GALMERIX_Settings.RectangleGet("TestWindow", Rectangle.Empty));
			Assert.Equal(new Point(10, -20), GALMERIX_Settings.PointGet("TestWindow", Point.Empty));
		}
	}
}
