using System;
using System.Windows.Forms;

namespace BrineVex.Service
{
	public partial class FormClient_DebugConsole : FormClient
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
			this._tb_log = new System.Windows.Forms.TextBox();
			this._tb_command = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// _tb_log
			// 
			this._tb_log.BackColor = System.Drawing.SystemColors.Window;
			this._tb_log.Dock = System.Windows.Forms.DockStyle.Fill;
			this._tb_log.Font = new System.Drawing.Font("Courier New", 9F);
			this._tb_log.Multiline = true;
			this._tb_log.Name = "_tb_log";
			this._tb_log.ReadOnly = true;
			this._tb_log.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this._tb_log.TabIndex = 1;
			// 
			// _tb_command
			// 
			this._tb_command.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._tb_command.Font = new System.Drawing.Font("Courier New", 9F);
			this._tb_command.Name = "_tb_command";
			this._tb_command.TabIndex = 0;
			this._tb_command.KeyDown += new System.Windows.Forms.KeyEventHandler(this._tb_command_KeyDown);
			// 
			// FormClient_DebugConsole
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(640, 360);
			this.Controls.Add(this._tb_log);
			this.Controls.Add(this._tb_command);
			this.Name = "FormClient_DebugConsole";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private TextBox _tb_log;
		private TextBox _tb_command;
	}
}
