namespace BrineVex.Service
{
	public partial class FormClient_RemoteControl : FormClient
	{
		public FormClient_RemoteControl()
		{
			InitializeComponent();
		}

		public static FormClient_RemoteControl GetSingletonHandler()
		{
			return GetSingleton<FormClient_RemoteControl>();
		}
	}
}
