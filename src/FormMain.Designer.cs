using System;
using System.Windows.Forms;

namespace BrineVex
{
	/// <summary>
	/// Главная форма приложения
	/// </summary>
	public partial class FormMain : FormClient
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
			this._ni_main = new System.Windows.Forms.NotifyIcon(this.components);
			this._cms_main = new System.Windows.Forms.ContextMenuStrip(this.components);
			this._tsmi_connection = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this._tsmi_remote_control = new System.Windows.Forms.ToolStripMenuItem();
			this._tsmi_file_explorer = new System.Windows.Forms.ToolStripMenuItem();
			this._tsmi_debug_console = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this._tsmi_language = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
			this._tsmi_exit = new System.Windows.Forms.ToolStripMenuItem();
			this._cb_show_debug_console_on_startup = new System.Windows.Forms.CheckBox();
			this._cb_show_file_explorer_on_startup = new System.Windows.Forms.CheckBox();
			this._cb_show_remote_control_on_startup = new System.Windows.Forms.CheckBox();
			this._btn_show_debug_console = new System.Windows.Forms.Button();
			this._btn_show_remote_control = new System.Windows.Forms.Button();
			this._btn_show_file_explorer = new System.Windows.Forms.Button();
			this._cb_hide_main_form_on_startup = new System.Windows.Forms.CheckBox();
			this._cb_autoconnect_on_startup = new System.Windows.Forms.CheckBox();
			this._cb_baudrate = new System.Windows.Forms.ComboBox();
			this._btn_connection = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this._cb_port = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this._gb_activity_stats = new System.Windows.Forms.GroupBox();
			this._lab_speed_transfered = new System.Windows.Forms.Label();
			this._lab_speed_received = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this._lab_transfered = new System.Windows.Forms.Label();
			this._btn_ping = new System.Windows.Forms.Button();
			this._lab_pingtime = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this._lab_received = new System.Windows.Forms.Label();
			this._cms_main.SuspendLayout();
			this._gb_activity_stats.SuspendLayout();
			this.SuspendLayout();
			// 
			// _ni_main
			// 
			this._ni_main.ContextMenuStrip = this._cms_main;
			this._ni_main.Icon = ((System.Drawing.Icon)(resources.GetObject("_ni_main.Icon")));
			this._ni_main.Visible = true;
			this._ni_main.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this._ni_main_MouseDoubleClick);
			// 
			// _cms_main
			// 
			this._cms_main.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._tsmi_connection,
            this.toolStripMenuItem1,
            this._tsmi_remote_control,
            this._tsmi_file_explorer,
            this._tsmi_debug_console,
            this.toolStripMenuItem2,
            this._tsmi_language,
            this.toolStripMenuItem3,
            this._tsmi_exit});
			this._cms_main.Name = "_cms_main";
			this._cms_main.Size = new System.Drawing.Size(153, 176);
			this._cms_main.Opening += new System.ComponentModel.CancelEventHandler(this._cms_main_Opening);
			// 
			// _tsmi_connection
			// 
			this._tsmi_connection.Image = global::BrineVex.Properties.Resources.Main_Connect;
			this._tsmi_connection.Name = "_tsmi_connection";
			this._tsmi_connection.Size = new System.Drawing.Size(152, 22);
			this._tsmi_connection.Click += new System.EventHandler(this._btn_connection_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(149, 6);
			// 
			// _tsmi_remote_control
			// 
			this._tsmi_remote_control.Image = global::BrineVex.Properties.Resources.RemoteControl_Icon;
			this._tsmi_remote_control.Name = "_tsmi_remote_control";
			this._tsmi_remote_control.Size = new System.Drawing.Size(152, 22);
			this._tsmi_remote_control.Click += new System.EventHandler(this._tsmi_remote_control_Click);
			// 
			// _tsmi_file_explorer
			// 
			this._tsmi_file_explorer.Image = global::BrineVex.Properties.Resources.FileExplorer_Icon;
			this._tsmi_file_explorer.Name = "_tsmi_file_explorer";
			this._tsmi_file_explorer.Size = new System.Drawing.Size(152, 22);
			this._tsmi_file_explorer.Click += new System.EventHandler(this._tsmi_file_explorer_Click);
			// 
			// _tsmi_debug_console
			// 
			this._tsmi_debug_console.Image = global::BrineVex.Properties.Resources.DebugConsole_Icon;
			this._tsmi_debug_console.Name = "_tsmi_debug_console";
			this._tsmi_debug_console.Size = new System.Drawing.Size(152, 22);
			this._tsmi_debug_console.Click += new System.EventHandler(this._tsmi_debug_console_Click);
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			this.toolStripMenuItem2.Size = new System.Drawing.Size(149, 6);
			// 
			// _tsmi_language
			// 
			this._tsmi_language.Name = "_tsmi_language";
			this._tsmi_language.Size = new System.Drawing.Size(152, 22);
			this._tsmi_language.Text = "Language";
			this._tsmi_language.DropDownOpening += new System.EventHandler(this._tsmi_language_DropDownOpening);
			// 
			// toolStripMenuItem3
			// 
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			this.toolStripMenuItem3.Size = new System.Drawing.Size(149, 6);
			// 
			// _tsmi_exit
			// 
			this._tsmi_exit.Name = "_tsmi_exit";
			this._tsmi_exit.Size = new System.Drawing.Size(152, 22);
			this._tsmi_exit.Click += new System.EventHandler(this._tsmi_exit_Click);
			// 
			// _cb_show_debug_console_on_startup
			// 
			this._cb_show_debug_console_on_startup.AutoSize = true;
			this._cb_show_debug_console_on_startup.Location = new System.Drawing.Point(212, 131);
			this._cb_show_debug_console_on_startup.Name = "_cb_show_debug_console_on_startup";
			this._cb_show_debug_console_on_startup.Size = new System.Drawing.Size(15, 14);
			this._cb_show_debug_console_on_startup.TabIndex = 12;
			this._cb_show_debug_console_on_startup.UseVisualStyleBackColor = true;
			this._cb_show_debug_console_on_startup.CheckedChanged += new System.EventHandler(this._cb_show_debug_console_on_startup_CheckedChanged);
			// 
			// _cb_show_file_explorer_on_startup
			// 
			this._cb_show_file_explorer_on_startup.AutoSize = true;
			this._cb_show_file_explorer_on_startup.Location = new System.Drawing.Point(212, 106);
			this._cb_show_file_explorer_on_startup.Name = "_cb_show_file_explorer_on_startup";
			this._cb_show_file_explorer_on_startup.Size = new System.Drawing.Size(15, 14);
			this._cb_show_file_explorer_on_startup.TabIndex = 10;
			this._cb_show_file_explorer_on_startup.UseVisualStyleBackColor = true;
			this._cb_show_file_explorer_on_startup.CheckedChanged += new System.EventHandler(this._cb_show_file_explorer_on_startup_CheckedChanged);
			// 
			// _cb_show_remote_control_on_startup
			// 
			this._cb_show_remote_control_on_startup.AutoSize = true;
			this._cb_show_remote_control_on_startup.Location = new System.Drawing.Point(212, 81);
			this._cb_show_remote_control_on_startup.Name = "_cb_show_remote_control_on_startup";
			this._cb_show_remote_control_on_startup.Size = new System.Drawing.Size(15, 14);
			this._cb_show_remote_control_on_startup.TabIndex = 8;
			this._cb_show_remote_control_on_startup.UseVisualStyleBackColor = true;
			this._cb_show_remote_control_on_startup.CheckedChanged += new System.EventHandler(this._cb_show_remote_control_on_startup_CheckedChanged);
			// 
			// _btn_show_debug_console
			// 
			this._btn_show_debug_console.Enabled = false;
			this._btn_show_debug_console.Image = global::BrineVex.Properties.Resources.DebugConsole_Icon;
			this._btn_show_debug_console.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this._btn_show_debug_console.Location = new System.Drawing.Point(4, 127);
			this._btn_show_debug_console.Name = "_btn_show_debug_console";
			this._btn_show_debug_console.Size = new System.Drawing.Size(202, 23);
			this._btn_show_debug_console.TabIndex = 11;
			this._btn_show_debug_console.UseVisualStyleBackColor = true;
			this._btn_show_debug_console.Click += new System.EventHandler(this._btn_show_debug_console_Click);
			// 
			// _btn_show_remote_control
			// 
			this._btn_show_remote_control.Enabled = false;
			this._btn_show_remote_control.Image = global::BrineVex.Properties.Resources.RemoteControl_Icon;
			this._btn_show_remote_control.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this._btn_show_remote_control.Location = new System.Drawing.Point(4, 77);
			this._btn_show_remote_control.Name = "_btn_show_remote_control";
			this._btn_show_remote_control.Size = new System.Drawing.Size(202, 23);
			this._btn_show_remote_control.TabIndex = 7;
			this._btn_show_remote_control.UseVisualStyleBackColor = true;
			this._btn_show_remote_control.Click += new System.EventHandler(this._btn_show_remote_control_Click);
			// 
			// _btn_show_file_explorer
			// 
			this._btn_show_file_explorer.Enabled = false;
			this._btn_show_file_explorer.Image = global::BrineVex.Properties.Resources.FileExplorer_Icon;
			this._btn_show_file_explorer.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this._btn_show_file_explorer.Location = new System.Drawing.Point(4, 102);
			this._btn_show_file_explorer.Name = "_btn_show_file_explorer";
			this._btn_show_file_explorer.Size = new System.Drawing.Size(202, 23);
			this._btn_show_file_explorer.TabIndex = 9;
			this._btn_show_file_explorer.UseVisualStyleBackColor = true;
			this._btn_show_file_explorer.Click += new System.EventHandler(this._btn_show_file_explorer_Click);
			// 
			// _cb_hide_main_form_on_startup
			// 
			this._cb_hide_main_form_on_startup.AutoSize = true;
			this._cb_hide_main_form_on_startup.Location = new System.Drawing.Point(4, 54);
			this._cb_hide_main_form_on_startup.Name = "_cb_hide_main_form_on_startup";
			this._cb_hide_main_form_on_startup.Size = new System.Drawing.Size(15, 14);
			this._cb_hide_main_form_on_startup.TabIndex = 6;
			this._cb_hide_main_form_on_startup.UseVisualStyleBackColor = true;
			this._cb_hide_main_form_on_startup.CheckedChanged += new System.EventHandler(this._cb_hide_main_form_on_startup_CheckedChanged);
			// 
			// _cb_autoconnect_on_startup
			// 
			this._cb_autoconnect_on_startup.AutoSize = true;
			this._cb_autoconnect_on_startup.Location = new System.Drawing.Point(142, 32);
			this._cb_autoconnect_on_startup.Name = "_cb_autoconnect_on_startup";
			this._cb_autoconnect_on_startup.Size = new System.Drawing.Size(15, 14);
			this._cb_autoconnect_on_startup.TabIndex = 5;
			this._cb_autoconnect_on_startup.UseVisualStyleBackColor = true;
			this._cb_autoconnect_on_startup.CheckedChanged += new System.EventHandler(this._cb_autoconnect_on_startup_CheckedChanged);
			// 
			// _cb_baudrate
			// 
			this._cb_baudrate.FormattingEnabled = true;
			this._cb_baudrate.Items.AddRange(new object[] {
            "9600",
            "19200",
            "38400",
            "115200"});
			this._cb_baudrate.Location = new System.Drawing.Point(256, 4);
			this._cb_baudrate.Name = "_cb_baudrate";
			this._cb_baudrate.Size = new System.Drawing.Size(100, 21);
			this._cb_baudrate.TabIndex = 3;
			// 
			// _btn_connection
			// 
			this._btn_connection.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this._btn_connection.Image = global::BrineVex.Properties.Resources.Main_Connect;
			this._btn_connection.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this._btn_connection.Location = new System.Drawing.Point(4, 28);
			this._btn_connection.Name = "_btn_connection";
			this._btn_connection.Size = new System.Drawing.Size(132, 23);
			this._btn_connection.TabIndex = 4;
			this._btn_connection.UseVisualStyleBackColor = true;
			this._btn_connection.Click += new System.EventHandler(this._btn_connection_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(156, 7);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(0, 13);
			this.label2.TabIndex = 2;
			// 
			// _cb_port
			// 
			this._cb_port.FormattingEnabled = true;
			this._cb_port.Location = new System.Drawing.Point(52, 4);
			this._cb_port.Name = "_cb_port";
			this._cb_port.Size = new System.Drawing.Size(98, 21);
			this._cb_port.TabIndex = 1;
			this._cb_port.DropDown += new System.EventHandler(this._cb_port_DropDown);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(3, 7);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(0, 13);
			this.label1.TabIndex = 0;
			// 
			// _gb_activity_stats
			// 
			this._gb_activity_stats.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._gb_activity_stats.Controls.Add(this._lab_speed_transfered);
			this._gb_activity_stats.Controls.Add(this._lab_speed_received);
			this._gb_activity_stats.Controls.Add(this.label3);
			this._gb_activity_stats.Controls.Add(this._lab_transfered);
			this._gb_activity_stats.Controls.Add(this._btn_ping);
			this._gb_activity_stats.Controls.Add(this._lab_pingtime);
			this._gb_activity_stats.Controls.Add(this.label4);
			this._gb_activity_stats.Controls.Add(this._lab_received);
			this._gb_activity_stats.ForeColor = System.Drawing.SystemColors.Highlight;
			this._gb_activity_stats.Location = new System.Drawing.Point(4, 156);
			this._gb_activity_stats.Name = "_gb_activity_stats";
			this._gb_activity_stats.Size = new System.Drawing.Size(352, 88);
			this._gb_activity_stats.TabIndex = 13;
			this._gb_activity_stats.TabStop = false;
			this._gb_activity_stats.Visible = false;
			// 
			// _lab_speed_transfered
			// 
			this._lab_speed_transfered.AutoSize = true;
			this._lab_speed_transfered.ForeColor = System.Drawing.SystemColors.ControlText;
			this._lab_speed_transfered.Location = new System.Drawing.Point(238, 38);
			this._lab_speed_transfered.Name = "_lab_speed_transfered";
			this._lab_speed_transfered.Size = new System.Drawing.Size(0, 13);
			this._lab_speed_transfered.TabIndex = 5;
			// 
			// _lab_speed_received
			// 
			this._lab_speed_received.AutoSize = true;
			this._lab_speed_received.ForeColor = System.Drawing.SystemColors.ControlText;
			this._lab_speed_received.Location = new System.Drawing.Point(238, 19);
			this._lab_speed_received.Name = "_lab_speed_received";
			this._lab_speed_received.Size = new System.Drawing.Size(0, 13);
			this._lab_speed_received.TabIndex = 2;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label3.Location = new System.Drawing.Point(8, 38);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(0, 13);
			this.label3.TabIndex = 3;
			// 
			// _lab_transfered
			// 
			this._lab_transfered.AutoSize = true;
			this._lab_transfered.ForeColor = System.Drawing.SystemColors.ControlText;
			this._lab_transfered.Location = new System.Drawing.Point(103, 38);
			this._lab_transfered.Name = "_lab_transfered";
			this._lab_transfered.Size = new System.Drawing.Size(0, 13);
			this._lab_transfered.TabIndex = 4;
			// 
			// _btn_ping
			// 
			this._btn_ping.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this._btn_ping.ForeColor = System.Drawing.SystemColors.ControlText;
			this._btn_ping.Location = new System.Drawing.Point(5, 60);
			this._btn_ping.Name = "_btn_ping";
			this._btn_ping.Size = new System.Drawing.Size(132, 23);
			this._btn_ping.TabIndex = 6;
			this._btn_ping.UseVisualStyleBackColor = true;
			this._btn_ping.Click += new System.EventHandler(this._btn_ping_Click);
			// 
			// _lab_pingtime
			// 
			this._lab_pingtime.AutoSize = true;
			this._lab_pingtime.ForeColor = System.Drawing.SystemColors.ControlText;
			this._lab_pingtime.Location = new System.Drawing.Point(144, 65);
			this._lab_pingtime.Name = "_lab_pingtime";
			this._lab_pingtime.Size = new System.Drawing.Size(0, 13);
			this._lab_pingtime.TabIndex = 7;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label4.Location = new System.Drawing.Point(8, 19);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(0, 13);
			this.label4.TabIndex = 0;
			// 
			// _lab_received
			// 
			this._lab_received.AutoSize = true;
			this._lab_received.ForeColor = System.Drawing.SystemColors.ControlText;
			this._lab_received.Location = new System.Drawing.Point(103, 19);
			this._lab_received.Name = "_lab_received";
			this._lab_received.Size = new System.Drawing.Size(0, 13);
			this._lab_received.TabIndex = 1;
			// 
			// FormMain
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(360, 248);
			this.Controls.Add(this._cb_show_debug_console_on_startup);
			this.Controls.Add(this._cb_show_file_explorer_on_startup);
			this.Controls.Add(this._cb_show_remote_control_on_startup);
			this.Controls.Add(this._btn_show_debug_console);
			this.Controls.Add(this._btn_show_remote_control);
			this.Controls.Add(this._btn_show_file_explorer);
			this.Controls.Add(this._cb_hide_main_form_on_startup);
			this.Controls.Add(this._cb_autoconnect_on_startup);
			this.Controls.Add(this._cb_baudrate);
			this.Controls.Add(this._btn_connection);
			this.Controls.Add(this.label2);
			this.Controls.Add(this._cb_port);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._gb_activity_stats);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormMain";
			this.ShowInTaskbar = false;
			this.Text = "GALMERIX Commander";
			this.TopMost = true;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
			this.Load += new System.EventHandler(this.FormMain_Load);
			this.Shown += new System.EventHandler(this.FormMain_Shown);
			this._cms_main.ResumeLayout(false);
			this._gb_activity_stats.ResumeLayout(false);
			this._gb_activity_stats.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private NotifyIcon _ni_main;
		private ContextMenuStrip _cms_main;

		private ComboBox _cb_baudrate;
		private Label label2;
		private Label label1;
		private ComboBox _cb_port;
		private Button _btn_ping;
		private Label label3;
		private Label label4;
		private Label _lab_received;
		private Label _lab_transfered;
		private GroupBox _gb_activity_stats;
		private Label _lab_pingtime;
		private CheckBox _cb_autoconnect_on_startup;
		
		private Label _lab_speed_transfered;
		private Label _lab_speed_received;
		private ToolStripMenuItem _tsmi_connection;
		private ToolStripSeparator toolStripMenuItem1;
		private ToolStripMenuItem _tsmi_remote_control;
		private ToolStripMenuItem _tsmi_file_explorer;
		private ToolStripSeparator toolStripMenuItem2;

		private ToolStripMenuItem _tsmi_debug_console;
		private ToolStripMenuItem _tsmi_exit;
		private CheckBox _cb_hide_main_form_on_startup;
		private Button _btn_show_file_explorer;
		private Button _btn_show_remote_control;
		private Button _btn_show_debug_console;
		private CheckBox _cb_show_remote_control_on_startup;
		private CheckBox _cb_show_file_explorer_on_startup;
		private CheckBox _cb_show_debug_console_on_startup;

		private ToolStripMenuItem _tsmi_language;
		private ToolStripSeparator toolStripMenuItem3;
		private Button _btn_connection;
	}
}
