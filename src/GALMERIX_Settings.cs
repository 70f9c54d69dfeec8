using System.Drawing;
using Microsoft.Win32;
using System.Windows.Forms;
using System;

namespace BrineVex {
	/// <summary>
	/// Class to hold all the BrineVex settings stored in the local machine.
	/// The Getter is not only returning the setting. If the setting was not defined yet,
	/// the Getter is also responsible for setting a default value for that setting.
	///
	/// Example:::
	///		var cc = GALMERIX_Settings.LanguageName; // Reading a setting from Registry
	/// Example:::
	///		GALMERIX_Settings.LanguageName = "Hungarian"; // Writing a setting to Registry
	///
	/// </summary>
	public static class GALMERIX_Settings {
		/// <summary>Registry path containing the settings for BrineVex</summary>
		private static readonly string SettingRegistryPath = @"Software\Drarovo\GALMERIX Commander";

		/// <summary>
		/// The key is opened once, writable, when the class is first used, and stays open for the
		/// life of the process. CreateSubKey also creates the path if it does not exist yet.
		/// </summary>
		private static RegistryKey _registry_key_software = Registry.CurrentUser.CreateSubKey(SettingRegistryPath);

		#region Default Value

		public readonly static string   DefaultLanguage                  = "English";
		public readonly static string   DefaultDeviceSerialPort          = "COM1";
		public readonly static int      DefaultDeviceSerialPortBaudRate  = 115200;
		public readonly static bool     DefaultAutoConnectOnStartup      = false;
		public readonly static bool     DefaultHideMainFormOnStartup     = false;
		public readonly static bool     DefaultShowRemoteControlOnStartup= false;
		public readonly static bool     DefaultShowFileExplorerOnStartup = false;
		public readonly static bool     DefaultShowDebugConsoleOnStartup = true;
		public readonly static Color    DefaultRemoteControlBackColor    = Color.AliceBlue;
		public readonly static Color    DefaultRemoteControlForeColor    = Color.SteelBlue;
		public readonly static View     DefaultFileExplorerListViewView  = View.Details;
		public readonly static string   DefaultFileExplorerEditTool      = "notepad.exe";

		#endregion Default Value

		#region Chached Value

		/// <summary>
		/// This fields are used to decrease the number of lookup in Registry,
		/// or decrease the number of static function calls. (Default = null)
		/// </summary>
		private static string _language_name;
		/// <summary>
		/// The nullable types let null mean "not read yet" without a separate flag.
		/// </summary>
		private static string _device_serial_port;
		private static int?   _device_serial_port_baudrate;
		private static bool?  _auto_connect_on_startup;
		private static  bool?  _hide_main_form_on_startup;
		private static bool?  _show_remote_control_on_startup;
		private static bool?  _show_file_explorer_on_startup;
		private static bool?  _show_debug_console_on_startup;
		private static Color? _remote_control_back_color;
		private static Color? _remote_control_fore_color;
		private static View?  _file_explorer_list_view_view;
		private static string _file_explorer_edit_tool;

		#endregion Chached Value

		#region Class Properties

		#region Language Name

		/// <summary>
		/// Name of the language BrineVex will be using to display the string.
		/// Returns <see cref="DefaultLanguage"/> if value was not defined before.
		/// </summary>
		public static string LanguageName{
			get {
				// The value is cached after the first read, so edits made to the registry while
				// the process runs are not seen. A null cache means the value has not been read
				// yet.
				return _language_name ?? (_language_name = _GetSetting("LanguageName", GALMERIX_Settings.DefaultLanguage));
			}
			set {
				// The registry is written before the cache is updated. If SetValue throws, for
				// example on a null value, the cached value is left unchanged.
				_SetSetting("LanguageName", value);
				_language_name = value;
			}
		}

		#endregion Language Name

		#region Device Serial Port

		/// <summary>
		/// Name of the the serial port on witch to connect to get the debug messages.
		/// Example: "COM1", "COM99" ...
		/// Returns <see cref="DefaultDeviceSerialPort"/> if value was not defined before.
		/// </summary>
		public static string DeviceSerialPort {
			get {
				return _device_serial_port ?? (_device_serial_port = _GetSetting("DeviceSerialPort", GALMERIX_Settings.DefaultDeviceSerialPort));
			}
			set {
				_SetSetting("DeviceSerialPort", value);
				_device_serial_port = value;
			}
		}

		#endregion Device Serial Port

		#region Device Serial Port Baudrate

		/// <summary>
		/// The speed on witch to connect to serial port for debug messages.
		/// Example: 57600, 115200, 152000 ...
		/// Returns <see cref="DefaultDeviceSerialPortBaudRate"/> if value was not defined before.
		/// </summary>
		public static int DeviceSerialPortBaudRate{
			get {
				// A stored string such as "115200" fails the int cast and is reset to the default.
				return _device_serial_port_baudrate ?? (_device_serial_port_baudrate = _GetSetting("DeviceSerialPortBaudRate", GALMERIX_Settings.DefaultDeviceSerialPortBaudRate)).Value;
			}
			set {
				_SetSetting("DeviceSerialPortBaudRate", value);
				_device_serial_port_baudrate = value;
			}
		}

		#endregion Device Serial Port Baudrate

		#region Auto Connect On Startup

		/// <summary>
		/// Setting for BrineVex to connect to <see cref="DeviceSerialPort"/> at <see cref="DeviceSerialPortBaudRate"/>
		/// speed automatically when the application is started. (There is a button for that anyway).
		/// Returns <see cref="DefaultAutoConnectOnStartup"/> if value was not defined before.
		/// </summary>
		public static bool AutoConnectOnStartup {
			get {
				// Booleans are stored as 0/1 ints, and any nonzero stored int reads back as true.
				return _auto_connect_on_startup ?? (_auto_connect_on_startup = _GetSetting("AutoConnectOnStartup", GALMERIX_Settings.DefaultAutoConnectOnStartup ? 1:0) != 0).Value;
			}
			set {
				// The value is written as 1 or 0, so the getter's "!= 0" test round-trips it.
				_SetSetting("AutoConnectOnStartup", value ? 1:0);
				_auto_connect_on_startup = value;
			}
		}

		#endregion Auto Connect On Startup

		#region Hide Main Form On Startup

		/// <summary>
		/// Hide the Main form of BrineVex when application starts and only show the
		/// debug window. Idea is that the Debug Window is the popup window of the application,
		/// and the Main Form has the critical functions, so only the programmer should see it.
		/// </summary>
		public static bool HideMainFormOnStartup {
			get {
				return _hide_main_form_on_startup ??(_hide_main_form_on_startup = _GetSetting("HideMainFormOnStartup", GALMERIX_Settings.DefaultHideMainFormOnStartup ? 1:0) != 0).Value;
			}
			set {
				_SetSetting("HideMainFormOnStartup", value ? 1:0);
				_hide_main_form_on_startup = value;
			}
		}

		#endregion Hide Main Form On Startup

		#region Show Remote Control On Startup

		/// <summary>
		/// If checked the GALMERIX Commander will also open the Remote Control Window when the application
		/// starts. This window is also openable from a button in the GUI. (Edit/RemoteControl)
		/// </summary>
		public static bool ShowRemoteControlOnStartup{
			get {
				return _show_remote_control_on_startup ?? (_show_remote_control_on_startup = _GetSetting("ShowRemoteControlOnStartup", GALMERIX_Settings.DefaultShowRemoteControlOnStartup ? 1:0) != 0).Value;
			}
			set {
				_SetSetting("ShowRemoteControlOnStartup", value ? 1:0);
				_show_remote_control_on_startup = value;
			}
		}

		#endregion Show Remote Control On Startup

		#region Show File Explorer On Startup

		/// <summary>
		/// If checked the GALMERIX Commander will also open the File Exlporer Window when the application
		/// starts. This window is also openable from a button in the GUI
		/// </summary>
		public static bool ShowFileExplorerOnStartup{
			get {
				return _show_file_explorer_on_startup ?? (_show_file_explorer_on_startup = _GetSetting("ShowFileExplorerOnStartup", GALMERIX_Settings.DefaultShowFileExplorerOnStartup ? 1:0) != 0).Value;
			}
			set {
				_SetSetting("ShowFileExplorerOnStartup", value ? 1:0);
				_show_file_explorer_on_startup = value;
			}
		}

		#endregion Show File Explorer On Startup

		#region Show Debug Window On Startup

		/// <summary>
		/// If checked the GALMERIX Commander will also open the Debug Console Window when the application
		/// starts.
		/// </summary>
		public static bool ShowDebugConsoleOnStartup {
			get {
				return _show_debug_console_on_startup ?? (_show_debug_console_on_startup = _GetSetting("ShowDebugConsoleOnStartup", GALMERIX_Settings.DefaultShowDebugConsoleOnStartup ? 1:0) != 0).Value;
			}
			set {
				_SetSetting("ShowDebugConsoleOnStartup", value ? 1:0);
				_show_debug_console_on_startup = value;
			}
		}

		#endregion Show Debug Window On Startup

		#region Remote Control BackColor

		/// <summary>
		/// Back color of the Remote Control window.
		/// Returns <see cref="DefaultRemoteControlBackColor"/> if setting was not defined before
		/// </summary>
		public static Color RemoteControlBackColor{
			get {
				// The stored value is read as an int, and alpha is forced to 255, so a colour
				// saved with transparency comes back opaque. A stored value of a different
				// registry type fails the cast, and the catch in _GetSetting overwrites it with
				// the default.
				return _remote_control_back_color ?? (_remote_control_back_color = Color.FromArgb(255, Color.FromArgb(_GetSetting("RemoteControlBackColor", GALMERIX_Settings.DefaultRemoteControlBackColor.ToArgb())))).Value;
			}
			set {
				_SetSetting("RemoteControlBackColor", value.ToArgb());
				_remote_control_back_color = value;
			}
		}

		#endregion Remote Control BackColor

		#region Remote Control ForeColor

		/// <summary>
		/// Fore color of the Remote Control window.
		/// Returns <see cref="DefaultRemoteControlForeColor"/> if setting was not defined before.
		/// </summary>
		public static Color RemoteControlForeColor{
			get {
				// Alpha is forced to 255 here too, so only the RGB part of a saved colour survives
				// a reload. The cache, however, keeps the value exactly as it was set until the
				// process restarts.
				return _remote_control_fore_color ?? (_remote_control_fore_color = Color.FromArgb(255, Color.FromArgb(_GetSetting("RemoteControlForeColor", GALMERIX_Settings.DefaultRemoteControlForeColor.ToArgb())))).Value;
			}
			set {
				_SetSetting("RemoteControlForeColor", value.ToArgb());
				_remote_control_fore_color = value;
			}
		}

		#endregion Remote Control ForeColor

		#region File Explorer ListView View

		/// <summary>
		/// The File Explorer windows has a listview, this propery is telling that listview
		/// how should it display the items (Details, Large, List, etc...).
		/// Returns <see cref="DefaultFileExplorerListViewView"/> if setting was not defined before.
		/// </summary>
		public static View FileExplorerListViewView {
			get {
				return _file_explorer_list_view_view ?? (_file_explorer_list_view_view = _GetSettingEnum("FileExplorerListViewView",GALMERIX_Settings.DefaultFileExplorerListViewView)).Value;
			}
			set {
				// The view is stored by name rather than number, to match the parse in
				// _GetSettingEnum.
				_SetSetting("FileExplorerListViewView",value.ToString());
				_file_explorer_list_view_view = value;
			}
		}

		#endregion File Explorer ListView View

		#region File Explorer Edit Tool

		/// <summary>
		/// Defines the name of the application BrineVex is gonna use
		/// to open the dowloaded file to view / edit.
		/// (Example: notepad.exe)
		/// Returns <see cref="DefaultFileExplorerEditTool"/> if setting was not defined before.
		/// </summary>
		public static string FileExplorerEditTool {
			get {
				return _file_explorer_edit_tool ?? (_file_explorer_edit_tool = _GetSetting("FileExplorerEditTool", GALMERIX_Settings.DefaultFileExplorerEditTool));
			}
			set {
				_SetSetting("FileExplorerEditTool", value);
				_file_explorer_edit_tool = value;
			}
		}

		#endregion File Explorer Edit Tool

		#endregion Class Properties

		#region Extenion Properities

		/// <summary>
		/// Query a Point from registry. (The value name is appended with _X and _Y)
		/// </summary>
		/// <param name="name">Name of the setting representing the point</param>
		/// <param name="pt_default">Default Point value, returned if was not defined before.</param>
		public static Point PointGet(string name, Point pt_default) {
			// Each coordinate is looked up on its own, so a point can mix a stored X with a
			// default Y. Nothing here is cached, so every call reads the registry again.
			return new Point(
				_GetSetting(name+"_X", pt_default.X) ,
				_GetSetting(name+"_Y", pt_default.Y)
			);
		}

		/// <summary>
		/// Query a Size from registry. (The value name is appended with _Width and _Height)
		/// </summary>
		/// <param name="name">Name of the setting representing the size</param>
		/// <param name="sz_default">Default Size value, returned if was not defined before.</param>
		public static Size SizeGet(string name, Size sz_default) {
			return new Size(
				_GetSetting(name+"_Width", sz_default.Width) ,
				_GetSetting(name+"_Height", sz_default.Height)
			);
		}

		/// <summary>
		/// Query a Rectangle from registry. (The individual values are appended with _X,_Y,_Width and _Height)
		/// </summary>
		/// <param name="name">Name of the setting representing the rectangle</param>
		/// <param name="rc_default">Default Rectangle value, returned if was not defined before.</param>
		public static Rectangle RectangleGet(string name, Rectangle rc_default) {
			// The setting uses the same _X/_Y/_Width/_Height names as PointGet and SizeGet. Saving
			// "Main" through RectangleSet and reading it back through PointGet("Main", ...) gives
			// the same location.
			return new Rectangle(
				PointGet(name, rc_default.Location),
				SizeGet(name, rc_default.Size)
			);
		}

		/// <summary>
		/// Writes a Point value to registry. (The value name is appended with _X and _Y)
		/// </summary>
		/// <param name="name">Name of the setting representing the point</param>
		/// <param name="rc">The value to be saved.</param>
		public static void PointSet(string name, Point rc) {
			// The two values are written separately, with nothing tying them together, so a
			// failure between them leaves X updated and Y old.
			_SetSetting(name+"_X", rc.X);
			_SetSetting(name+"_Y", rc.Y);
		}

		/// <summary>
		/// Writes a Size value to registry. (The value name is appended with _Width and _Height)
		/// </summary>
		/// <param name="name">Name of the setting representing the size</param>
		/// <param name="rc">The value to be saved.</param>
		public static void SizeSet(string name, Size rc) {
			_SetSetting(name+"_Width", rc.Width);
			_SetSetting(name+"_Height", rc.Height);
		}

		/// <summary>
		/// Writes a Rectangle value to registry. (The individual values are appended with _X,_Y,_Width and _Height)
		/// </summary>
		/// <param name="name">Name of the setting representing the rectangle</param>
		/// <param name="rc">The value to be saved.</param>
		public static void RectangleSet(string name, Rectangle rc) {
			// Location is written before size, so a failure partway can leave a location that no
			// longer matches the size.
			PointSet(name, rc.Location);
			SizeSet(name, rc.Size);
		}

		#endregion Extenion Probirities

		#region Get & Set Helper Functions

		/// <summary>
		/// Since registry is a string based parameter (and does not support enums) we need to do a conversion in order
		/// to read the enums from registry.
		/// </summary>
		/// <typeparam name="TEnum">Type of the enum</typeparam>
		/// <param name="setting_name">Name of the actual setting to read from registry.</param>
		/// <param name="default_value">Default value if the setting is not defined in registry.</param>
		private static TEnum _GetSettingEnum<TEnum>(string setting_name, TEnum default_value) {
			try {
				// The name is parsed case-insensitively, so "details" also yields View.Details. A
				// missing value falls back to default_value.ToString(), which always parses.
				return (TEnum)Enum.Parse(typeof(TEnum), (string)_registry_key_software.GetValue(setting_name, default_value.ToString()), true);
			}
			catch (Exception) {
				// A non-string value fails the cast, and an unknown name fails Enum.Parse. Either
				// way the stored value is replaced by the default's name.
				_SetSetting(setting_name, default_value.ToString());
				return default_value;
			}
		}

		/// <summary>
		/// Reads the value from Registry.
		/// </summary>
		/// <typeparam name="TType">Type of the setting to read from registry</typeparam>
		/// <param name="setting_name">Name of the actual setting to read from registry.</param>
		/// <param name="default_value">Default value if the setting is not defined in registry</param>
		private static TType _GetSetting<TType>(string setting_name, TType default_value) {
			try {
				// GetValue returns the default only when the value name is absent, and nothing is
				// written then, so a missing setting stays missing. A value of the wrong registry
				// type, such as a string where an int is expected, throws InvalidCastException and
				// is replaced by the default in the catch.
				return (TType)_registry_key_software.GetValue(setting_name, default_value);
			}
			catch (Exception) {
				// This writes the default over the unreadable value, so the next read succeeds and
				// the bad data is lost. If the write itself throws, the exception escapes to the
				// property getter.
				_SetSetting(setting_name, default_value);
				return default_value;
			}
		}

		/// <summary>
		/// Writes a value into registry
		/// </summary>
		/// <typeparam name="TType">Type of the setting to write to registry</typeparam>
		/// <param name="setting_name">Name of the actual setting to write to registry</param>
		/// <param name="value">Value to be written</param>
		private static void _SetSetting<TType>(string setting_name, TType value) {
			// SetValue infers the registry type from the runtime type: an int is stored as DWORD
			// and a string as a string value. That is why readers must request the same type they
			// stored.
			_registry_key_software.SetValue(setting_name, value);
		}

		#endregion Helper Functions
	}
}
