/*
 * Lets the user browse the terminal's volumes and folders in a list view and act on them through a
 * context menu, each action sending a request through GALMERIX_FileExplorerPackets and waiting for
 * its answer. The volume combo box sets _volume and resets _current_path to the volume root, and
 * the actions that change the folder or its files end in _Refresh, which rebuilds the list from a
 * fresh listing. Each list item carries its CFileEntry in Tag and the '..' item carries none,
 * which is how activation, label editing and selection tell it apart. User actions go through
 * _Try, so a failed request shows a message box instead of ending the window.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using BrineVex.Packets;

namespace BrineVex.Service
{
	/// <summary>
	/// Browses the terminal's volumes, folders and files. Each window runs on its own thread,
	/// and each request waits for its answer there.
	/// </summary>
	public partial class FormClient_FileExplorer : FormClient
	{
		/// <summary>
		/// Volume name as listed by the terminal, without the ':/' that _current_path adds after
		/// it.
		/// </summary>
		private string _volume;
		/// <summary>
		/// Folder shown in the list, always ending in '/': it starts as _volume + ':/' and grows by
		/// 'name/' for each folder entered, so a file's path is built by appending its name.
		/// </summary>
		private string _current_path;
		/// <summary>
		/// Full terminal paths saved by Copy or Cut; because they are full paths, they can be
		/// pasted into another folder or volume.
		/// </summary>
		private List<string> _clipboard_paths = new List<string>();
		/// <summary>
		/// True when the saved paths came from Cut, so Paste moves them instead of copying.
		/// </summary>
		private bool _clipboard_move;

		public FormClient_FileExplorer()
		{
			InitializeComponent();
			ApplyLocalization();
		}

		public override void ApplyLocalization()
		{
			base.ApplyLocalization();
			Text = GALMERIX_Localization.GetCurrentLocalization("File explorer");

			_ch_name       .Text = GALMERIX_Localization.GetCurrentLocalization("Name");
			_ch_size       .Text = GALMERIX_Localization.GetCurrentLocalization("Size");
			_ch_date       .Text = GALMERIX_Localization.GetCurrentLocalization("Date");
			_ch_attributes .Text = GALMERIX_Localization.GetCurrentLocalization("Attributes");

			_tsmi_download   .Text = GALMERIX_Localization.GetCurrentLocalization("Download...");
			_tsmi_upload     .Text = GALMERIX_Localization.GetCurrentLocalization("Upload...");
			_tsmi_new_folder .Text = GALMERIX_Localization.GetCurrentLocalization("New folder");
			_tsmi_rename     .Text = GALMERIX_Localization.GetCurrentLocalization("Rename");
			_tsmi_copy       .Text = GALMERIX_Localization.GetCurrentLocalization("Copy");
			_tsmi_cut        .Text = GALMERIX_Localization.GetCurrentLocalization("Cut");
			_tsmi_paste      .Text = GALMERIX_Localization.GetCurrentLocalization("Paste");
			_tsmi_delete     .Text = GALMERIX_Localization.GetCurrentLocalization("Delete");
			_tsmi_read_only  .Text = GALMERIX_Localization.GetCurrentLocalization("Read-only");
			_tsmi_refresh    .Text = GALMERIX_Localization.GetCurrentLocalization("Refresh");
			_tsmi_view       .Text = GALMERIX_Localization.GetCurrentLocalization("View");
			_tsmi_edit_tool  .Text = GALMERIX_Localization.GetCurrentLocalization("Edit tool...");
			_tsmi_format_df  .Text = GALMERIX_Localization.GetCurrentLocalization("Format DF and reset");

			_tsmi_view_details     .Text = GALMERIX_Localization.GetCurrentLocalization("Details");
			_tsmi_view_large_icons .Text = GALMERIX_Localization.GetCurrentLocalization("Large icons");
			_tsmi_view_small_icons .Text = GALMERIX_Localization.GetCurrentLocalization("Small icons");
			_tsmi_view_list        .Text = GALMERIX_Localization.GetCurrentLocalization("List");
			_tsmi_view_tile        .Text = GALMERIX_Localization.GetCurrentLocalization("Tile");

			_tsmi_view_details     .Tag = View.Details;
			_tsmi_view_large_icons .Tag = View.LargeIcon;
			_tsmi_view_small_icons .Tag = View.SmallIcon;
			_tsmi_view_list        .Tag = View.List;
			_tsmi_view_tile        .Tag = View.Tile;
		}

		/// <summary>
		/// Runs one user action; a failed request shows its message and the window goes on.
		/// </summary>
		private void _Try(Action action)
		{
			// The wait cursor covers the whole request, and the finally restores it whether the
			// action returned or threw.
			Cursor = Cursors.WaitCursor;
			try {
				action();
			} catch (Exception exc) {
				// Only the message is shown; the window stays open in whatever state the action
				// had reached before it threw.
				MessageBox.Show(this, exc.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			} finally {
				Cursor = Cursors.Default;
			}
		}

		private void _LoadVolumes()
		{
			_cb_volume.Items.Clear();
			_cb_volume.Items.AddRange(GALMERIX_FileExplorerPackets.GetVolumes());
			// Selecting the first volume raises SelectedIndexChanged, which sets the path and
			// loads the listing; with no volumes the list stays empty.
			if (_cb_volume.Items.Count > 0)
				_cb_volume.SelectedIndex = 0;
		}

		private void _Refresh()
		{
			uint total, free;
			GALMERIX_FileExplorerPackets.GetVolumeInfo(_volume, out total, out free);
			// The arguments are the path, the free bytes and the total bytes, in that order. The
			// digit pattern groups digits by threes with spaces, and Trim drops the spaces left by
			// unused places, so 12345 shows as '12 345'.
			_tssl_status.Text = string.Format(GALMERIX_Localization.GetCurrentLocalization("`    Free ` of ` bytes"),
				_current_path, free.ToString("### ### ### ##0").Trim(), total.ToString("### ### ### ##0").Trim());

			// The listing is fetched before the list is touched, so a failed request leaves the
			// previous items in place.
			List<CFileEntry> entries = GALMERIX_FileExplorerPackets.GetDirectoryContent(_current_path);
			_lv_files.BeginUpdate();
			_lv_files.Items.Clear();
			// The '..' item is added everywhere but the volume root and gets no Tag, which marks
			// it as the parent link.
			if (_current_path != _volume + ":/")
				_lv_files.Items.Add(new ListViewItem(".."));
			// Sorting on !IsFolder puts folders first, because false orders before true, and sorts
			// by name within each group.
			foreach (CFileEntry entry in entries.OrderBy(e => !e.IsFolder).ThenBy(e => e.Name)) {
				// Columns follow the headers: name, size (blank for folders), local time, and the
				// attribute letters D and R, so a read-only folder shows 'DR'.
				ListViewItem item = new ListViewItem(new[] {
					entry.Name,
					entry.IsFolder ? string.Empty : entry.Size.ToString("### ### ### ##0").Trim(),
					entry.Time.ToLocalTime().ToString("g"),
					(entry.IsFolder ? "D" : string.Empty) + (entry.IsReadOnly ? "R" : string.Empty)
				});
				item.Tag = entry;
				_lv_files.Items.Add(item);
			}
			_lv_files.EndUpdate();
		}

		private List<CFileEntry> _SelectedEntries()
		{
			// The '..' item has no CFileEntry in its Tag and is dropped, so the result holds only
			// real entries and may be empty.
			return _lv_files.SelectedItems.Cast<ListViewItem>().Select(i => i.Tag as CFileEntry).Where(e => e != null).ToList();
		}

		private void FormClient_FileExplorer_Load(object sender, EventArgs e)
		{
			// The view saved through the View menu is restored before the volumes load.
			_lv_files.View = GALMERIX_Settings.FileExplorerListViewView;
			_Try(_LoadVolumes);
		}

		private void _cb_volume_SelectedIndexChanged(object sender, EventArgs e)
		{
			_volume = (string)_cb_volume.SelectedItem;
			_current_path = _volume + ":/";
			_Try(_Refresh);
		}

		private void _lv_files_ItemActivate(object sender, EventArgs e)
		{
			// Activation with several items selected does nothing; only a single item opens.
			if (_lv_files.SelectedItems.Count != 1)
				return;
			CFileEntry entry = _lv_files.SelectedItems[0].Tag as CFileEntry;
			if (entry == null) {
				// Goes up one level: 'DF:/logs/old/' trims to 'DF:/logs/old', whose last '/' is at
				// index 8, and keeping 9 characters gives 'DF:/logs/'.
				_current_path = _current_path.Substring(0, _current_path.TrimEnd('/').LastIndexOf('/') + 1);
				_Try(_Refresh);
			} else if (entry.IsFolder) {
				_current_path += entry.Name + "/";
				_Try(_Refresh);
			} else {
				_Try(() => _EditFile(_current_path + entry.Name, entry.Name));
			}
		}

		/// <summary>
		/// Downloads the file to a temporary folder and opens it with the edit tool; when the tool
		/// exits and the file has changed, it is written back.
		/// </summary>
		private void _EditFile(string path, string name)
		{
			// A new GUID folder for each edit keeps two files of the same name, or two edits of
			// one file, from sharing a local copy.
			string folder = Path.Combine(Path.GetTempPath(), "GALMERIX Commander", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			string local_path = Path.Combine(folder, name);
			// The original bytes are kept for the comparison made after the tool exits.
			byte[] content = GALMERIX_FileExplorerPackets.ReadFile(path);
			File.WriteAllBytes(local_path, content);

			Process process = Process.Start(GALMERIX_Settings.FileExplorerEditTool, "\"" + local_path + "\"");
			// The wait runs on a background thread so the window stays usable while the tool is
			// open, and IsBackground lets the program exit without waiting for the tool.
			Thread thread = new Thread(() => {
				process.WaitForExit();
				byte[] content_edited = File.ReadAllBytes(local_path);
				// An unchanged file is not written back. A changed one is written and the list
				// refreshed on the window's thread through PostToWindow, with any error shown by
				// _Try.
				if (!content_edited.SequenceEqual(content)) {
					PostToWindow(() => _Try(() => {
						GALMERIX_FileExplorerPackets.WriteFile(path, content_edited);
						_Refresh();
					}));
				}
			});
			thread.IsBackground = true;
			thread.Start();
		}

		private void _cms_files_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			List<CFileEntry> entries = _SelectedEntries();
			// Download needs exactly one file, rename and read-only need one entry of either kind,
			// and copy, cut and delete need at least one.
			bool is_file = entries.Count == 1 && !entries[0].IsFolder;

			_tsmi_download  .Enabled = is_file;
			_tsmi_rename    .Enabled = entries.Count == 1;
			_tsmi_copy      .Enabled =
			_tsmi_cut       .Enabled =
			_tsmi_delete    .Enabled = entries.Count > 0;
			// Paste depends only on the saved paths, so it stays available after changing folder.
			_tsmi_paste     .Enabled = _clipboard_paths.Count > 0;
			_tsmi_read_only .Enabled = entries.Count == 1;
			_tsmi_read_only .Checked = entries.Count == 1 && entries[0].IsReadOnly;

			// Ticks the current view; every drop-down item must be a ToolStripMenuItem carrying a
			// View in Tag, as ApplyLocalization sets.
			foreach (ToolStripMenuItem item in _tsmi_view.DropDownItems)
				item.Checked = (View)item.Tag == _lv_files.View;
		}

		private void _tsmi_download_Click(object sender, EventArgs e)
		{
			// The menu item is enabled only when one file is selected, so index 0 is that file.
			CFileEntry entry = _SelectedEntries()[0];
			using (SaveFileDialog dialog = new SaveFileDialog()) {
				dialog.FileName = entry.Name;
				if (dialog.ShowDialog(this) == DialogResult.OK)
					_Try(() => File.WriteAllBytes(dialog.FileName, GALMERIX_FileExplorerPackets.ReadFile(_current_path + entry.Name)));
			}
		}

		private void _tsmi_upload_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog()) {
				if (dialog.ShowDialog(this) == DialogResult.OK) {
					_Try(() => {
						// The uploaded file keeps its local name and lands in the current folder.
						GALMERIX_FileExplorerPackets.WriteFile(_current_path + Path.GetFileName(dialog.FileName), File.ReadAllBytes(dialog.FileName));
						_Refresh();
					});
				}
			}
		}

		private void _tsmi_new_folder_Click(object sender, EventArgs e)
		{
			// The folder is created under the localized 'New folder' text, and its label is then
			// opened for editing so the user can name it at once.
			string name = GALMERIX_Localization.GetCurrentLocalization("New folder");
			_Try(() => {
				GALMERIX_FileExplorerPackets.CreateDirectory(_current_path + name);
				_Refresh();
				ListViewItem item = _lv_files.FindItemWithText(name);
				if (item != null)
					item.BeginEdit();
			});
		}

		private void _tsmi_rename_Click(object sender, EventArgs e)
		{
			_lv_files.SelectedItems[0].BeginEdit();
		}

		private void _lv_files_BeforeLabelEdit(object sender, LabelEditEventArgs e)
		{
			// Items without a Tag, that is '..', cannot be renamed.
			e.CancelEdit = _lv_files.Items[e.Item].Tag == null;
		}

		private void _lv_files_AfterLabelEdit(object sender, LabelEditEventArgs e)
		{
			CFileEntry entry = (CFileEntry)_lv_files.Items[e.Item].Tag;
			// A null label (edit cancelled) or an unchanged name ends here, and the item keeps its
			// text.
			if (string.IsNullOrEmpty(e.Label) || e.Label == entry.Name)
				return;
			// The edit is cancelled so the item keeps its old text until the rename succeeds and
			// _Refresh rebuilds the list from the terminal. The request is posted so that it runs
			// after this handler returns.
			e.CancelEdit = true;
			string label = e.Label;
			PostToWindow(() => _Try(() => {
				GALMERIX_FileExplorerPackets.RenameOrMove(_current_path + entry.Name, _current_path + label);
				_Refresh();
			}));
		}

		private void _tsmi_copy_Click(object sender, EventArgs e)
		{
			// Copy and Cut share this handler; the sender tells them apart.
			_clipboard_paths = _SelectedEntries().Select(entry => _current_path + entry.Name).ToList();
			_clipboard_move = sender == _tsmi_cut;
		}

		private void _tsmi_cut_Click(object sender, EventArgs e)
		{
			_tsmi_copy_Click(sender, e);
		}

		private void _tsmi_paste_Click(object sender, EventArgs e)
		{
			_Try(() => {
				// Each source keeps the name after its last '/', so 'DF:/logs/a.txt' pasted into
				// 'SD:/' becomes 'SD:/a.txt'. A failing item throws out of the loop, and later
				// items are not sent.
				foreach (string source in _clipboard_paths)
					GALMERIX_FileExplorerPackets.CopyOrMove(source, _current_path + source.Substring(source.LastIndexOf('/') + 1), _clipboard_move);
				// Moved sources no longer exist, so the saved paths are cleared; copied paths stay
				// for another paste.
				if (_clipboard_move)
					_clipboard_paths.Clear();
				_Refresh();
			});
		}

		private void _tsmi_delete_Click(object sender, EventArgs e)
		{
			List<CFileEntry> entries = _SelectedEntries();
			string question = string.Format(GALMERIX_Localization.GetCurrentLocalization("Delete `?"),
				string.Join(", ", entries.Select(entry => entry.Name)));
			if (MessageBox.Show(this, question, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return;
			_Try(() => {
				// The finally refreshes even when a removal fails partway, so the list shows what
				// is left, and the error still reaches _Try.
				try {
					foreach (CFileEntry entry in entries)
						GALMERIX_FileExplorerPackets.Remove(_current_path + entry.Name);
				} finally {
					_Refresh();
				}
			});
		}

		private void _tsmi_read_only_Click(object sender, EventArgs e)
		{
			CFileEntry entry = _SelectedEntries()[0];
			_Try(() => {
				// XOR flips only the read-only bit and keeps the other attribute bits, and the
				// entry's own time is sent back unchanged.
				GALMERIX_FileExplorerPackets.ChangeTimeDateAttrs(_current_path + entry.Name, entry.Time,
					(byte)(entry.Attributes ^ CFileEntry.AttributeReadOnly));
				_Refresh();
			});
		}

		private void _tsmi_refresh_Click(object sender, EventArgs e)
		{
			_Try(_Refresh);
		}

		private void _tsmi_view_Click(object sender, EventArgs e)
		{
			// The chosen view is saved in settings as well as applied, so Load restores it next
			// time.
			_lv_files.View = GALMERIX_Settings.FileExplorerListViewView = (View)((ToolStripMenuItem)sender).Tag;
		}

		private void _tsmi_edit_tool_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog()) {
				dialog.FileName = GALMERIX_Settings.FileExplorerEditTool;
				if (dialog.ShowDialog(this) == DialogResult.OK)
					GALMERIX_Settings.FileExplorerEditTool = dialog.FileName;
			}
		}

		private void _tsmi_format_df_Click(object sender, EventArgs e)
		{
			string question = GALMERIX_Localization.GetCurrentLocalization("Format volume DF and reset the terminal?");
			if (MessageBox.Show(this, question, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
				return;
			_Try(() => {
				GALMERIX_FileExplorerPackets.FormatDFAndReset();
				_Refresh();
			});
		}
	}
}
