namespace Alteza
{
	partial class Panel_BOOT2_HOSTBASE
	{
		public void InitializeComponent()
		{

		}
	}
}
