using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Alteza
{
	/// <summary>
	/// The main window: an MDI parent that keeps the device list, connects the devices, creates
	/// the child windows and dialogs from its menus, and hands every device's data to every
	/// child. The menus of each area are added by that area's part of this class.
	/// </summary>
	public unsafe partial class MainForm : Form
	{
		private readonly SettingDevice settingDevice;
		private readonly List<DeviceConnection> connections = new List<DeviceConnection>();

		private MenuStrip menuStrip;
		private ToolStripMenuItem fileMenu;
		private ToolStripMenuItem viewMenu;
		private ToolStripMenuItem toolsMenu;
		private ToolStripMenuItem boardMenu;
		private ToolStripMenuItem windowMenu;
		private ToolStripMenuItem connectMenuItem;
		private ToolStrip toolStrip;
		private ToolStripComboBox toolStripComboBoxDev;
		private ToolStripButton toolStripButtonConnect;
		private StatusStrip statusStrip;
		private ToolStripStatusLabel statusLabel;

		/// <summary>A device was opened; its events are joined.</summary>
		public event Action<DeviceConnection> DeviceOpened;

		/// <summary>A device is about to be closed.</summary>
		public event Action<DeviceConnection> DeviceClosing;

		public MainForm()
		{
			InitializeComponent();
			settingDevice = new SettingDevice();
			InitializeWindowMenus();
			InitializeMessagesMenus();
			InitializeFirmwareMenus();
			InitializeTaskMenus();
			InitializeTestPortMenus();
			UpdateDeviceList();
		}

		partial void InitializeWindowMenus();
		partial void InitializeMessagesMenus();
		partial void InitializeFirmwareMenus();
		partial void InitializeTaskMenus();
		partial void InitializeTestPortMenus();

		private void InitializeComponent()
		{
			menuStrip = new MenuStrip();
			fileMenu = new ToolStripMenuItem("&File");
			viewMenu = new ToolStripMenuItem("&View");
			toolsMenu = new ToolStripMenuItem("&Tools");
			boardMenu = new ToolStripMenuItem("&Board");
			windowMenu = new ToolStripMenuItem("&Window");
			toolStrip = new ToolStrip();
			toolStripComboBoxDev = new ToolStripComboBox();
			toolStripButtonConnect = new ToolStripButton();
			statusStrip = new StatusStrip();
			statusLabel = new ToolStripStatusLabel();
			SuspendLayout();

			AddMenuItem(fileMenu, "&Device settings...", menuDeviceSettings_Click).Name = "menuDeviceSettings";
			connectMenuItem = AddMenuItem(fileMenu, "&Connect", menuConnect_Click);
			connectMenuItem.Name = "menuConnect";
			fileMenu.DropDownItems.Add(new ToolStripSeparator());
			AddMenuItem(fileMenu, "E&xit", (s, e) => Close()).Name = "menuExit";
			AddMenuItem(windowMenu, "&Cascade", (s, e) => LayoutMdi(MdiLayout.Cascade));
			AddMenuItem(windowMenu, "Tile &horizontally", (s, e) => LayoutMdi(MdiLayout.TileHorizontal));
			AddMenuItem(windowMenu, "Tile &vertically", (s, e) => LayoutMdi(MdiLayout.TileVertical));
			menuStrip.Items.AddRange(new ToolStripItem[] { fileMenu, viewMenu, toolsMenu, boardMenu, windowMenu });
			menuStrip.MdiWindowListItem = windowMenu;
			menuStrip.Name = "menuStrip";

			toolStripComboBoxDev.DropDownStyle = ComboBoxStyle.DropDownList;
			toolStripComboBoxDev.Name = "toolStripComboBoxDev";
			toolStripComboBoxDev.ToolTipText = "Device of new windows and of the board commands";
			toolStripButtonConnect.Name = "toolStripButtonConnect";
			toolStripButtonConnect.Text = "Connect";
			toolStripButtonConnect.Click += menuConnect_Click;
			toolStrip.Items.AddRange(new ToolStripItem[] { new ToolStripLabel("Device:"), toolStripComboBoxDev, toolStripButtonConnect });
			toolStrip.Name = "toolStrip";

			statusStrip.Items.Add(statusLabel);
			statusStrip.Name = "statusStrip";
			statusLabel.Text = "Disconnected";

			ClientSize = new Size(1024, 720);
			Controls.Add(toolStrip);
			Controls.Add(menuStrip);
			Controls.Add(statusStrip);
			IsMdiContainer = true;
			MainMenuStrip = menuStrip;
			Name = "MainForm";
			Text = "Alteza GNSS";
			StartPosition = FormStartPosition.CenterScreen;
			FormClosing += MainForm_FormClosing;
			ResumeLayout(false);
			PerformLayout();
		}

		private static ToolStripMenuItem AddMenuItem(ToolStripMenuItem menu, string text, EventHandler click)
		{
			ToolStripMenuItem item = new ToolStripMenuItem(text);
			item.Click += click;
			menu.DropDownItems.Add(item);
			return item;
		}

		/// <summary>The devices of the current mode: the logs offline, else the COM and USB devices.</summary>
		public ArrayList Configs
		{
			get
			{
				ArrayList list = new ArrayList();
				foreach (DevConfigsWrapper config in settingDevice.Configs)
				{
					bool log = config.devConfigs->device_type == (int)DevType.OfflineMode;
					if (log == settingDevice.OfflineMode)
						list.Add(config);
				}
				return list;
			}
		}

		/// <summary>The index in Configs of the device chosen in the toolbar, or -1.</summary>
		public int SelectedDeviceIndex
		{
			get { return toolStripComboBoxDev.SelectedIndex; }
		}

		public string SelectedDeviceName
		{
			get { return toolStripComboBoxDev.SelectedItem as string; }
		}

		public bool Connected
		{
			get { return connections.Count > 0; }
		}

		public DeviceConnection FindConnection(string name)
		{
			foreach (DeviceConnection c in connections)
				if (c.Name == name)
					return c;
			return null;
		}

		/// <summary>Makes a child of this window for the chosen device and shows it.</summary>
		public void ShowChild(Form child)
		{
			int index = Math.Max(SelectedDeviceIndex, 0);
			ShowChild(child, index < Configs.Count ? index : -1);
		}

		/// <summary>Makes a child of this window for the device at deviceIndex and shows it.</summary>
		public void ShowChild(Form child, int deviceIndex)
		{
			child.MdiParent = this;
			ICommonMDI mdi = child as ICommonMDI;
			if (mdi != null)
			{
				mdi.DeviceIndex = deviceIndex;
				mdi.Configs = Configs;
			}
			child.Show();
		}

		private void UpdateDeviceList()
		{
			string selected = SelectedDeviceName;
			toolStripComboBoxDev.Items.Clear();
			foreach (DevConfigsWrapper config in Configs)
				toolStripComboBoxDev.Items.Add(new string(config.devConfigs->Name.c_str()));
			if (toolStripComboBoxDev.Items.Count > 0)
			{
				int i = selected == null ? -1 : toolStripComboBoxDev.Items.IndexOf(selected);
				toolStripComboBoxDev.SelectedIndex = i >= 0 ? i : 0;
			}
		}

		private void menuDeviceSettings_Click(object sender, EventArgs e)
		{
			if (settingDevice.ShowDialog(this) != DialogResult.OK)
				return;
			settingDevice.SaveSettings();
			Disconnect();
			UpdateDeviceList();
			ArrayList configs = Configs;
			int hd = 0;
			foreach (DevConfigsWrapper config in configs)
				if (config.devConfigs->brandInd == 0)
					hd++;
			foreach (Form child in MdiChildren)
			{
				ICommonMDI mdi = child as ICommonMDI;
				if (mdi == null)
					continue;
				// A Messages window's index is its place among the HD (brand 0) devices, or the no-device entry.
				int count = child is Messages ? Math.Max(hd, 1) : configs.Count;
				// The signal windows list All past the devices when there are several.
				if ((child is SignalStrengthS || child is SignalStrength) && configs.Count > 1)
					count++;
				if (mdi.DeviceIndex >= count)
					mdi.DeviceIndex = count - 1;
				mdi.Configs = configs;
			}
		}

		private void menuConnect_Click(object sender, EventArgs e)
		{
			if (Connected)
				Disconnect();
			else
				Connect();
		}

		/// <summary>Opens every device of the list: the ports, or the logs for replay.</summary>
		public void Connect()
		{
			List<DeviceConnection> logs = new List<DeviceConnection>();
			foreach (DevConfigsWrapper config in Configs)
			{
				DeviceConnection c = new DeviceConnection(config);
				try
				{
					c.Open(this);
				}
				catch (Exception ex)
				{
					c.Dispose();
					MessageBox.Show(this, "Cannot open " + c.Source + ": " + ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
					continue;
				}
				c.NmeaUpdated += DispatchNmea;
				c.PacketReceived += DispatchBinary;
				connections.Add(c);
				if (c.IsOffline)
					logs.Add(c);
				if (DeviceOpened != null)
					DeviceOpened(c);
			}
			if (settingDevice.SyncAllLog)
				DeviceConnection.StartReplay(logs);
			else
				foreach (DeviceConnection log in logs)
					DeviceConnection.StartReplay(new DeviceConnection[] { log });
			UpdateConnectState();
		}

		public void Disconnect()
		{
			foreach (DeviceConnection c in connections)
			{
				if (DeviceClosing != null)
					DeviceClosing(c);
				c.Dispose();
			}
			connections.Clear();
			UpdateConnectState();
		}

		private void UpdateConnectState()
		{
			connectMenuItem.Text = Connected ? "Dis&connect" : "&Connect";
			toolStripButtonConnect.Text = Connected ? "Disconnect" : "Connect";
			statusLabel.Text = Connected ? "Connected: " + connections.Count + " device(s)" : "Disconnected";
		}

		/// <summary>Every NMEA update of a device goes to every child window.</summary>
		private void DispatchNmea(string name, NMEA* nmea)
		{
			foreach (Form child in MdiChildren)
			{
				ICommonMDI mdi = child as ICommonMDI;
				if (mdi != null)
					mdi.UpdateNMEA(name, nmea);
			}
		}

		/// <summary>Every binary packet of a device goes to every child window.</summary>
		private void DispatchBinary(string name, byte* buf, FUR_DATA* info)
		{
			foreach (Form child in MdiChildren)
			{
				ICommonMDI mdi = child as ICommonMDI;
				if (mdi != null)
					mdi.UpdateBinaryMsg(name, buf, info);
			}
		}

		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (!e.Cancel)
				Disconnect();
		}
	}
}
