namespace BrineVex.Service
{
	partial class FormClient_DebugConsole
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.ClientSize = new System.Drawing.Size(400, 300);
			this.Name = "FormClient_DebugConsole";
		}
	}
}
