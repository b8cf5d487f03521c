using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Alteza
{
	public class DownSet : Form
	{
		private Button buttonOk;

		private Button buttonCancel;

		private ComboBox comboBoxBaud;

		private Label label1;

		public int Rate;

		private Container components;

		public DownSet()
		{
			bool initialized = false;
			try
			{
				InitializeComponent();
				initialized = true;
			}
			finally
			{
				if (!initialized)
				{
					base.Dispose(true);
				}
			}
		}

		private void DisposeComponents()
		{
			Container container = components;
			if (container != null)
			{
				((IDisposable)container).Dispose();
			}
		}

		public virtual void ReloadResource()
		{
			ComponentResourceManager resources = new ComponentResourceManager(GetType());
			Text = resources.GetString("$this.Text");
			buttonCancel.Text = resources.GetString("buttonCancel.Text");
			buttonOk.Text = resources.GetString("buttonOk.Text");
			label1.Text = resources.GetString("label1.Text");
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DownSet));
			buttonOk = new Button();
			buttonCancel = new Button();
			comboBoxBaud = new ComboBox();
			label1 = new Label();
			SuspendLayout();
			buttonOk.Location = new Point(38, 76);
			buttonOk.Name = "buttonOk";
			buttonOk.Size = new Size(75, 23);
			buttonOk.TabIndex = 0;
			buttonOk.Text = "OK";
			buttonOk.UseVisualStyleBackColor = true;
			buttonOk.Click += new EventHandler(button1_Click);
			buttonCancel.Location = new Point(164, 76);
			buttonCancel.Name = "buttonCancel";
			buttonCancel.Size = new Size(75, 23);
			buttonCancel.TabIndex = 0;
			buttonCancel.Text = "Cancel";
			buttonCancel.UseVisualStyleBackColor = true;
			buttonCancel.Click += new EventHandler(button2_Click);
			comboBoxBaud.FormattingEnabled = true;
			comboBoxBaud.Location = new Point(155, 25);
			comboBoxBaud.Name = "comboBoxBaud";
			comboBoxBaud.Size = new Size(84, 20);
			comboBoxBaud.TabIndex = 1;
			label1.AutoSize = true;
			label1.Location = new Point(36, 28);
			label1.Name = "label1";
			label1.Size = new Size(113, 12);
			label1.TabIndex = 2;
			label1.Text = "Download Baudrate:";
			AutoScaleDimensions = new SizeF(6f, 12f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(285, 127);
			Controls.Add(label1);
			Controls.Add(comboBoxBaud);
			Controls.Add(buttonCancel);
			Controls.Add(buttonOk);
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "DownSet";
			StartPosition = FormStartPosition.CenterParent;
			Text = "DownSet";
			Load += new EventHandler(DownSet_Load);
			Text = resources.GetString("$this.Text");
			buttonCancel.Text = resources.GetString("buttonCancel.Text");
			buttonOk.Text = resources.GetString("buttonOk.Text");
			label1.Text = resources.GetString("label1.Text");
			ResumeLayout(false);
			PerformLayout();
		}

		private void button1_Click(object sender, EventArgs e)
		{
			if (int.TryParse(comboBoxBaud.Text, out Rate))
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void button2_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void DownSet_Load(object sender, EventArgs e)
		{
			comboBoxBaud.Items.Clear();
			int[] baudlist = ComConfigsWrapper.Baudlist;
			for (int num = 0; num < baudlist.Length; num++)
			{
				int tmp = baudlist[num];
				if (tmp >= 19200)
				{
					comboBoxBaud.Items.Add(tmp.ToString());
				}
			}
			int rate = Rate;
			comboBoxBaud.Text = rate.ToString();
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					DisposeComponents();
				}
				finally
				{
					base.Dispose(true);
				}
				return;
			}
			base.Dispose(false);
		}
	}
}
