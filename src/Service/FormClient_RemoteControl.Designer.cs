using System;
using System.Windows.Forms;

namespace BrineVex.Service
{
	public partial class FormClient_RemoteControl : FormClient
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
			this._pb_screen = new System.Windows.Forms.PictureBox();
			this._cms_remote_control = new System.Windows.Forms.ContextMenuStrip(this.components);
			this._tsmi_back_color = new System.Windows.Forms.ToolStripMenuItem();
			this._tsmi_fore_color = new System.Windows.Forms.ToolStripMenuItem();
			this._ss_status = new System.Windows.Forms.StatusStrip();
			this._tssl_status = new System.Windows.Forms.ToolStripStatusLabel();
			((System.ComponentModel.ISupportInitialize)(this._pb_screen)).BeginInit();
			this._cms_remote_control.SuspendLayout();
			this._ss_status.SuspendLayout();
			this.SuspendLayout();
			// 
			// _pb_screen
			// 
			this._pb_screen.ContextMenuStrip = this._cms_remote_control;
			this._pb_screen.Dock = System.Windows.Forms.DockStyle.Fill;
			this._pb_screen.Name = "_pb_screen";
			this._pb_screen.TabStop = false;
			this._pb_screen.Paint += new System.Windows.Forms.PaintEventHandler(this._pb_screen_Paint);
			this._pb_screen.Resize += new System.EventHandler(this._pb_screen_Resize);
			// 
			// _cms_remote_control
			// 
			this._cms_remote_control.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._tsmi_back_color,
            this._tsmi_fore_color});
			this._cms_remote_control.Name = "_cms_remote_control";
			// 
			// _tsmi_back_color
			// 
			this._tsmi_back_color.Name = "_tsmi_back_color";
			this._tsmi_back_color.Click += new System.EventHandler(this._tsmi_back_color_Click);
			// 
			// _tsmi_fore_color
			// 
			this._tsmi_fore_color.Name = "_tsmi_fore_color";
			this._tsmi_fore_color.Click += new System.EventHandler(this._tsmi_fore_color_Click);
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
			// FormClient_RemoteControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(512, 278);
			this.Controls.Add(this._pb_screen);
			this.Controls.Add(this._ss_status);
			this.KeyPreview = true;
			this.Name = "FormClient_RemoteControl";
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FormClient_RemoteControl_KeyPress);
			this.VisibleChanged += new System.EventHandler(this.FormClient_RemoteControl_VisibleChanged);
			((System.ComponentModel.ISupportInitialize)(this._pb_screen)).EndInit();
			this._cms_remote_control.ResumeLayout(false);
			this._ss_status.ResumeLayout(false);
			this._ss_status.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private PictureBox _pb_screen;
		private ContextMenuStrip _cms_remote_control;
		private ToolStripMenuItem _tsmi_back_color;
		private ToolStripMenuItem _tsmi_fore_color;
		private StatusStrip _ss_status;
		private ToolStripStatusLabel _tssl_status;
	}
}
