/*
 * Lets the user pick a port for a COM or USB device, and a baud for a COM device. The constructor
 * fills the choices from the system's serial port names and the device's current values. OK writes
 * the choice straight into the device's native configuration and closes the dialog; Cancel leaves
 * the configuration untouched.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace Alteza
{
	/// <summary>
	/// Chooses the port of a COM or USB device, and the baud of a COM device. On OK the choice
	/// is written into the device's configuration.
	/// </summary>
	public unsafe class SettingPort : Form
	{
		private readonly DevConfigsWrapper config;
		private readonly bool isUsb;
		private ComboBox comboBoxPort;
		private ComboBox comboBoxBaud;

		public SettingPort(DevConfigsWrapper cfg, bool isUsb)
		{
			this.config = cfg;
			this.isUsb = isUsb;
			// InitializeComponent reads isUsb to hide the baud controls, so isUsb must be set
			// before this call.
			InitializeComponent();
			comboBoxPort.Items.AddRange(SerialPort.GetPortNames());
			comboBoxPort.Text = new string(config.Source->c_str());
			if (!isUsb)
			{
				foreach (int baud in ComConfigsWrapper.Baudlist)
					comboBoxBaud.Items.Add(baud.ToString());
				comboBoxBaud.Text = ((ComConfigsWrapper)cfg).comConfigs->baudRate.ToString();
			}
		}

		private void InitializeComponent()
		{
			Label labelPort = new Label();
			Label labelBaud = new Label();
			Button buttonOK = new Button();
			Button buttonCancel = new Button();
			comboBoxPort = new ComboBox();
			comboBoxBaud = new ComboBox();
			SuspendLayout();
			labelPort.Text = "Port:";
			labelPort.SetBounds(12, 15, 60, 20);
			comboBoxPort.SetBounds(80, 12, 180, 21);
			comboBoxPort.Name = "comboBoxPort";
			labelBaud.Text = "Baud:";
			labelBaud.SetBounds(12, 45, 60, 20);
			comboBoxBaud.SetBounds(80, 42, 180, 21);
			comboBoxBaud.Name = "comboBoxBaud";
			comboBoxBaud.DropDownStyle = ComboBoxStyle.DropDownList;
			labelBaud.Visible = comboBoxBaud.Visible = !isUsb;
			buttonOK.Text = "OK";
			buttonOK.SetBounds(104, 78, 75, 25);
			buttonOK.Click += new EventHandler(buttonOK_Click);
			buttonCancel.Text = "Cancel";
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.SetBounds(185, 78, 75, 25);
			Controls.AddRange(new Control[] { labelPort, comboBoxPort, labelBaud, comboBoxBaud, buttonOK, buttonCancel });
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
			ClientSize = new System.Drawing.Size(274, 114);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = isUsb ? "USB port" : "COM port";
			ResumeLayout(false);
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			string port = comboBoxPort.Text.Trim();
			// With an empty port the dialog stays open and nothing is written.
			if (port.Length == 0)
				return;
			Module1.StrCpy(config.Source, (sbyte*)System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(port));
			if (!isUsb)
				((ComConfigsWrapper)config).comConfigs->baudRate = int.Parse(comboBoxBaud.Text);
			DialogResult = DialogResult.OK;
		}
	}
}
