using System;
using System.Windows.Forms;

namespace BrineVex.Service
{
	public partial class FormClient_FileExplorer : FormClient
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if( disposing && components != null ) {
				components.Dispose();
			}

			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._cb_volume = new System.Windows.Forms.ComboBox();
			this._lv_files = new System.Windows.Forms.ListView();
			this._ch_name = new System.Windows.Forms.ColumnHeader();
			this._ch_size = new System.Windows.Forms.ColumnHeader();
			this._ch_date = new System.Windows.Forms.ColumnHeader();
			this._ch_attributes = new System.Windows.Forms.ColumnHeader();
			this._cms_files = new System.Windows.Forms.ContextMenuStrip(this.components);
			this._tsmi_download = new System.Windows.Forms.ToolStripMenuItem();
			this._tsmi_upload = new System.Windows.Forms.ToolStripMenuItem();
			this._tss_sep1 = new System.Windows.Forms.ToolStripSeparator();
			this._tsmi_new_folder = new System.Windows.Forms.ToolStripMenuItem();
			this._tsmi_rename = new System.Windows.Forms.ToolStripMenuItem();
			this._tsmi_copy = new System.Windows.Forms.ToolStripMenuItem();
			this._tsmi_cut = new System.Windows.Forms.ToolStripMenuItem();
			this._tsmi_paste = new System.Windows.Forms.ToolStripMenuItem();
			this._tsmi_delete = new System.Windows.Forms.ToolStripMenuItem();
			this._tsmi_read_only = new System.Windows.Forms.ToolStripMenuItem();
			this._tss_sep2 = new System.Windows.Forms.ToolStripSeparator();
			this._tsmi_refresh = new System.Windows.Forms.ToolStripMenuItem();
			this._tsmi_view = new System.Windows.Forms.ToolStripMenuItem();
			this._tsmi_view_details = new System.Windows.Forms.ToolStripMenuItem();
			this._tsmi_view_large_icons = new System.Windows.Forms.ToolStripMenuItem();
			this._tsmi_view_small_icons = new System.Windows.Forms.ToolStripMenuItem();
			this._tsmi_view_list = new System.Windows.Forms.ToolStripMenuItem();
			this._tsmi_view_tile = new System.Windows.Forms.ToolStripMenuItem();
			this._tsmi_edit_tool = new System.Windows.Forms.ToolStripMenuItem();
			this._tss_sep3 = new System.Windows.Forms.ToolStripSeparator();
			this._tsmi_format_df = new System.Windows.Forms.ToolStripMenuItem();
			this._ss_status = new System.Windows.Forms.StatusStrip();
			this._tssl_status = new System.Windows.Forms.ToolStripStatusLabel();
			this._cms_files.SuspendLayout();
			this._ss_status.SuspendLayout();
			this.SuspendLayout();
			// 
			// _cb_volume
			// 
			this._cb_volume.Dock = System.Windows.Forms.DockStyle.Top;
			this._cb_volume.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cb_volume.Name = "_cb_volume";
			this._cb_volume.TabIndex = 0;
			this._cb_volume.SelectedIndexChanged += new System.EventHandler(this._cb_volume_SelectedIndexChanged);
			// 
			// _lv_files
			// 
			this._lv_files.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._ch_name,
            this._ch_size,
            this._ch_date,
            this._ch_attributes});
			this._lv_files.ContextMenuStrip = this._cms_files;
			this._lv_files.Dock = System.Windows.Forms.DockStyle.Fill;
			this._lv_files.FullRowSelect = true;
			this._lv_files.HideSelection = false;
			this._lv_files.LabelEdit = true;
			this._lv_files.Name = "_lv_files";
			this._lv_files.TabIndex = 1;
			this._lv_files.UseCompatibleStateImageBehavior = false;
			this._lv_files.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this._lv_files_BeforeLabelEdit);
			this._lv_files.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this._lv_files_AfterLabelEdit);
			this._lv_files.ItemActivate += new System.EventHandler(this._lv_files_ItemActivate);
			// 
			// _ch_name
			// 
			this._ch_name.Width = 200;
			// 
			// _ch_size
			// 
			this._ch_size.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this._ch_size.Width = 90;
			// 
			// _ch_date
			// 
			this._ch_date.Width = 130;
			// 
			// _ch_attributes
			// 
			this._ch_attributes.Width = 70;
			// 
			// _cms_files
			// 
			this._cms_files.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._tsmi_download,
            this._tsmi_upload,
            this._tss_sep1,
            this._tsmi_new_folder,
            this._tsmi_rename,
            this._tsmi_copy,
            this._tsmi_cut,
            this._tsmi_paste,
            this._tsmi_delete,
            this._tsmi_read_only,
            this._tss_sep2,
            this._tsmi_refresh,
            this._tsmi_view,
            this._tsmi_edit_tool,
            this._tss_sep3,
            this._tsmi_format_df});
			this._cms_files.Name = "_cms_files";
			this._cms_files.Opening += new System.ComponentModel.CancelEventHandler(this._cms_files_Opening);
			// 
			// _tsmi_download
			// 
			this._tsmi_download.Name = "_tsmi_download";
			this._tsmi_download.Click += new System.EventHandler(this._tsmi_download_Click);
			// 
			// _tsmi_upload
			// 
			this._tsmi_upload.Name = "_tsmi_upload";
			this._tsmi_upload.Click += new System.EventHandler(this._tsmi_upload_Click);
			// 
			// _tsmi_new_folder
			// 
			this._tsmi_new_folder.Name = "_tsmi_new_folder";
			this._tsmi_new_folder.Click += new System.EventHandler(this._tsmi_new_folder_Click);
			// 
			// _tsmi_rename
			// 
			this._tsmi_rename.Name = "_tsmi_rename";
			this._tsmi_rename.Click += new System.EventHandler(this._tsmi_rename_Click);
			// 
			// _tsmi_copy
			// 
			this._tsmi_copy.Name = "_tsmi_copy";
			this._tsmi_copy.Click += new System.EventHandler(this._tsmi_copy_Click);
			// 
			// _tsmi_cut
			// 
			this._tsmi_cut.Name = "_tsmi_cut";
			this._tsmi_cut.Click += new System.EventHandler(this._tsmi_cut_Click);
			// 
			// _tsmi_paste
			// 
			this._tsmi_paste.Name = "_tsmi_paste";
			this._tsmi_paste.Click += new System.EventHandler(this._tsmi_paste_Click);
			// 
			// _tsmi_delete
			// 
			this._tsmi_delete.Name = "_tsmi_delete";
			this._tsmi_delete.Click += new System.EventHandler(this._tsmi_delete_Click);
			// 
			// _tsmi_read_only
			// 
			this._tsmi_read_only.Name = "_tsmi_read_only";
			this._tsmi_read_only.Click += new System.EventHandler(this._tsmi_read_only_Click);
			// 
			// _tsmi_refresh
			// 
			this._tsmi_refresh.Name = "_tsmi_refresh";
			this._tsmi_refresh.Click += new System.EventHandler(this._tsmi_refresh_Click);
			// 
			// _tsmi_view
			// 
			this._tsmi_view.Name = "_tsmi_view";
			this._tsmi_view.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._tsmi_view_details,
            this._tsmi_view_large_icons,
            this._tsmi_view_small_icons,
            this._tsmi_view_list,
            this._tsmi_view_tile});
			// 
			// _tsmi_view_details
			// 
			this._tsmi_view_details.Name = "_tsmi_view_details";
			this._tsmi_view_details.Click += new System.EventHandler(this._tsmi_view_Click);
			// 
			// _tsmi_view_large_icons
			// 
			this._tsmi_view_large_icons.Name = "_tsmi_view_large_icons";
			this._tsmi_view_large_icons.Click += new System.EventHandler(this._tsmi_view_Click);
			// 
			// _tsmi_view_small_icons
			// 
			this._tsmi_view_small_icons.Name = "_tsmi_view_small_icons";
			this._tsmi_view_small_icons.Click += new System.EventHandler(this._tsmi_view_Click);
			// 
			// _tsmi_view_list
			// 
			this._tsmi_view_list.Name = "_tsmi_view_list";
			this._tsmi_view_list.Click += new System.EventHandler(this._tsmi_view_Click);
			// 
			// _tsmi_view_tile
			// 
			this._tsmi_view_tile.Name = "_tsmi_view_tile";
			this._tsmi_view_tile.Click += new System.EventHandler(this._tsmi_view_Click);
			// 
			// _tsmi_edit_tool
			// 
			this._tsmi_edit_tool.Name = "_tsmi_edit_tool";
			this._tsmi_edit_tool.Click += new System.EventHandler(this._tsmi_edit_tool_Click);
			// 
			// _tsmi_format_df
			// 
			this._tsmi_format_df.Name = "_tsmi_format_df";
			this._tsmi_format_df.Click += new System.EventHandler(this._tsmi_format_df_Click);
			// 
			// _ss_status
			// 
			this._ss_status.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._tssl_status});
			this._ss_status.Name = "_ss_status";
			// 
			// _tssl_status
			// 
			this._tssl_status.Name = "_tssl_status";
			// 
			// FormClient_FileExplorer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(520, 360);
			this.Controls.Add(this._lv_files);
			this.Controls.Add(this._cb_volume);
			this.Controls.Add(this._ss_status);
			this.Name = "FormClient_FileExplorer";
			this.Load += new System.EventHandler(this.FormClient_FileExplorer_Load);
			this._cms_files.ResumeLayout(false);
			this._ss_status.ResumeLayout(false);
			this._ss_status.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private ComboBox _cb_volume;
		private ListView _lv_files;
		private ColumnHeader _ch_name;
		private ColumnHeader _ch_size;
		private ColumnHeader _ch_date;
		private ColumnHeader _ch_attributes;
		private ContextMenuStrip _cms_files;
		private ToolStripMenuItem _tsmi_download;
		private ToolStripMenuItem _tsmi_upload;
		private ToolStripSeparator _tss_sep1;
		private ToolStripMenuItem _tsmi_new_folder;
		private ToolStripMenuItem _tsmi_rename;
		private ToolStripMenuItem _tsmi_copy;
		private ToolStripMenuItem _tsmi_cut;
		private ToolStripMenuItem _tsmi_paste;
		private ToolStripMenuItem _tsmi_delete;
		private ToolStripMenuItem _tsmi_read_only;
		private ToolStripSeparator _tss_sep2;
		private ToolStripMenuItem _tsmi_refresh;
		private ToolStripMenuItem _tsmi_view;
		private ToolStripMenuItem _tsmi_view_details;
		private ToolStripMenuItem _tsmi_view_large_icons;
		private ToolStripMenuItem _tsmi_view_small_icons;
		private ToolStripMenuItem _tsmi_view_list;
		private ToolStripMenuItem _tsmi_view_tile;
		private ToolStripMenuItem _tsmi_edit_tool;
		private ToolStripSeparator _tss_sep3;
		private ToolStripMenuItem _tsmi_format_df;
		private StatusStrip _ss_status;
		private ToolStripStatusLabel _tssl_status;
	}
}
