using System.Drawing;
using System.Resources;

namespace BrineVex.Properties
{
	internal class Resources
	{
		private static ResourceManager _resource_manager;

		internal static ResourceManager ResourceManager
		{
			get {
				return _resource_manager ?? (_resource_manager =
					new ResourceManager("BrineVex.Properties.Resources", typeof(Resources).Assembly));
			}
		}

		internal static Bitmap Main_Connect       { get { return (Bitmap)ResourceManager.GetObject("Main_Connect"); } }
		internal static Bitmap Main_Disconnect    { get { return (Bitmap)ResourceManager.GetObject("Main_Disconnect"); } }
		internal static Bitmap RemoteControl_Icon { get { return (Bitmap)ResourceManager.GetObject("RemoteControl_Icon"); } }
		internal static Bitmap FileExplorer_Icon  { get { return (Bitmap)ResourceManager.GetObject("FileExplorer_Icon"); } }
		internal static Bitmap DebugConsole_Icon  { get { return (Bitmap)ResourceManager.GetObject("DebugConsole_Icon"); } }
	}
}
