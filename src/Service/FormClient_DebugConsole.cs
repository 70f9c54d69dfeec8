namespace BrineVex.Service
{
	public partial class FormClient_DebugConsole : FormClient
	{
		public FormClient_DebugConsole()
		{
			InitializeComponent();
		}

		public static FormClient_DebugConsole GetSingletonHandler()
		{
			return GetSingleton<FormClient_DebugConsole>();
		}
	}
}
