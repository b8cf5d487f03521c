using System.Windows.Forms;
namespace Alteza
{
	public partial class Panel_BOOT2_PLL : Panel_Binary_Message
	{
		private System.Windows.Forms.TextBox    textBoxMultiplier;
		private System.Windows.Forms.TextBox    textBoxDivider;

		/// <summary>
		/// Set is enabled only after InitializeComponent succeeds. Otherwise the partly built panel
		/// is disposed.
		/// </summary>
		public Panel_BOOT2_PLL()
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
		/// On the disposing path the finally calls base.Dispose(true) despite the return.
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
