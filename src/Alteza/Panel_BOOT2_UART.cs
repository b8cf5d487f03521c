using System.Windows.Forms;
namespace Alteza
{
	public partial class Panel_BOOT2_UART : Panel_Binary_Message
	{
		private System.Windows.Forms.ComboBox   comboBoxBaudrate;

		/// <summary>
		/// Set is enabled only after InitializeComponent succeeds. Otherwise the panel is disposed.
		/// </summary>
		public Panel_BOOT2_UART()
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
		/// The finally calls base.Dispose(true) despite the return.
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
