/*
 * Builds the CFG-CFG command from a radio choice of save, load or clear and six group check boxes.
 * GetSetMsg packs them into a two-byte payload of action then group mask. The panel neither polls
 * nor parses replies.
 */
namespace Alteza
{
	using System;
	using System.Windows.Forms;
	using System.Runtime.ExceptionServices;
	using System.Security.Permissions;

    public partial class Panel_CFG_CFG : Panel_Binary_Message
    {
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelAction;
		private System.Windows.Forms.RadioButton radioButtonSave;
		private System.Windows.Forms.RadioButton radioButtonLoad;
		private System.Windows.Forms.RadioButton radioButtonClear;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelCfgGroup;
		private System.Windows.Forms.CheckBox checkBoxPrt;
		private System.Windows.Forms.CheckBox checkBoxMsg;
		private System.Windows.Forms.CheckBox checkBoxNav;
		private System.Windows.Forms.CheckBox checkBoxFreqOffset;
		private System.Windows.Forms.CheckBox checkBoxInfo;
		private System.Windows.Forms.CheckBox checkBoxReset;

		public Panel_CFG_CFG()
		{
            try
            {
                this.InitializeComponent();
                this.p_TxtEn = true;
                this.p_CanSet = true;
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
		}

		private void InitializeComponent()
		{
			this.toolStripLabelMsgName.Text = "CFG-CFG (Save, load or clear the configuration)";
			EventHandler changed = new EventHandler(this.Control_ValueChanged);
			this.flowLayoutPanelAction = this.AddFlow("Action:", "flowLayoutPanelAction");
			this.radioButtonSave = flowLayoutPanelAction.AddRadio("radioButtonSave", "Save", null);
			this.radioButtonLoad = flowLayoutPanelAction.AddRadio("radioButtonLoad", "Load", changed);
			this.radioButtonClear = flowLayoutPanelAction.AddRadio("radioButtonClear", "Clear", changed);
			this.radioButtonSave.Checked = true;
			this.flowLayoutPanelCfgGroup = this.AddFlow("Groups:", "flowLayoutPanelCfgGroup");
			this.checkBoxPrt = flowLayoutPanelCfgGroup.AddCheck("checkBoxPrt", "Port", changed);
			this.checkBoxMsg = flowLayoutPanelCfgGroup.AddCheck("checkBoxMsg", "Messages", changed);
			this.checkBoxNav = flowLayoutPanelCfgGroup.AddCheck("checkBoxNav", "Navigation", changed);
			this.checkBoxFreqOffset = flowLayoutPanelCfgGroup.AddCheck("checkBoxFreqOffset", "Frequency offset", changed);
			this.checkBoxInfo = flowLayoutPanelCfgGroup.AddCheck("checkBoxInfo", "Information", changed);
			this.checkBoxReset = flowLayoutPanelCfgGroup.AddCheck("checkBoxReset", "Reset", changed);
		}

		/// <summary>[action (0 save, 1 load, 2 clear), groups (bit 0 port .. bit 5 reset, in the boxes' order)].</summary>
		public override byte[] GetSetMsg()
		{
			// Save is the fallback: with neither Load nor Clear checked, the action is 0.
			byte action = (byte)(radioButtonLoad.Checked ? 1 : radioButtonClear.Checked ? 2 : 0);
			CheckBox[] groups = { checkBoxPrt, checkBoxMsg, checkBoxNav, checkBoxFreqOffset, checkBoxInfo, checkBoxReset };
			byte mask = 0;
			// Bit i follows the box at index i of the array, so Port and Navigation checked gives
			// bits 0 and 2, mask 0x05. Reordering the array changes the meaning on the wire.
			for (int i = 0; i < groups.Length; i++)
				if (groups[i].Checked)
					mask |= (byte)(1 << i);
			return FurPacket.Build(FUR_CMD_NAME.CFG_CFG, new byte[] { action, mask });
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
