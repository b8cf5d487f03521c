/*
 * Polls, shows and sets a port's baud rate, where the port is UART0 or UART1. The 8-byte layout is
 * a port index byte, three padding bytes, then a u32 baud rate at offset 4, and both directions
 * use it.
 */
namespace Alteza
{
	using System;
	using System.Windows.Forms;
	using System.Runtime.ExceptionServices;
	using System.Security.Permissions;

    public partial class Panel_CFG_PRT : Panel_Binary_Message
    {
		private System.Windows.Forms.ComboBox comboBoxPorts;
		private System.Windows.Forms.TextBox textBoxBaudrate;

		public Panel_CFG_PRT()
		{
            try
            {
                this.InitializeComponent();
                // UART0 is selected at start so that GetSetMsg has an index before any poll reply
                // arrives.
                this.comboBoxPorts.SelectedIndex = 0;
                this.p_CanPoll = true;
                this.p_CanSet = true;
                this.p_TxtEn = true;
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
		}

		public override unsafe void PacketReceived(FUR_CMD_NAME packettype, byte* payload, uint payloadLen)
		{
		    if (payloadLen >= 8u)
		    {
		        // The port byte is used directly as the combo index: 0 for UART0, 1 for UART1.
		        comboBoxPorts.SelectedIndex = (int)(*payload);
		        var num = *(uint*)(payload + 4);
		        textBoxBaudrate.Text = num.ToString();
		    }
		}

		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "CFG-PRT (Port configuration)";
			this.comboBoxPorts = this.AddCombo("Port:", "comboBoxPorts", "UART0", "UART1");
			this.textBoxBaudrate = this.AddBox("Baud rate:", "textBoxBaudrate", this.textBoxUInt32_TextChanged);
		}

		public override byte[] GetPollMsg()
		{
			return FurPacket.Build(FUR_CMD_NAME.CFG_PRT, null);
		}

		public override byte[] GetSetMsg()
		{
			// Three zero bytes keep the baud rate at offset 4, where PacketReceived reads it.
			return PanelFields.Build(FUR_CMD_NAME.CFG_PRT, w => { w.Write((byte)comboBoxPorts.SelectedIndex); w.Write(new byte[3]); w.Write(PanelFields.UInt32(textBoxBaudrate)); });
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
    }
}
