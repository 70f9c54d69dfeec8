namespace BrineVex.Service
{
	public partial class FormClient_FileExplorer : FormClient
	{
		public FormClient_FileExplorer()
		{
			InitializeComponent();
		}
	}
}
