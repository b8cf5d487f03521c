using System.Windows.Forms;
namespace Alteza
{
	public partial class Panel_BOOT2_RFF : Panel_Binary_Message
	{
		private System.Windows.Forms.TextBox    textBoxRF;

		/// <summary>
		/// Any failure in InitializeComponent disposes the panel. Set is enabled only after
		/// success.
		/// </summary>
		public Panel_BOOT2_RFF()
		{
			bool initialized = false;
			try {
				InitializeComponent();
				p_CanSet = true;
				initialized = true;
			} finally {
				if (!initialized) {
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// The finally calls base.Dispose(true) even though the try returns.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool b)
		{
			if (b) {
				try{
					return;
				}finally{
					base.Dispose(true);
				}
			}

			base.Dispose(b);
		}
	}
}
