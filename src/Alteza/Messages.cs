/*
 * A form that lists receiver messages in a tree, shows an editor panel for the selected one, and
 * sends its poll or set packets to a chosen device through SendPacketEvent, changing the port rate
 * through ConfigPortEvent. InitializeComponent builds the tree. InitializeNodesArray then matches
 * each tree node's Name against the static CmdMappingTable, drops leaves with no match, and fills
 * Nodes in tree order. Selecting a node creates that node's panel once, keeps it, and shows its
 * last packet as hex or as text, depending on the mode combo. Multi-packet uploads sit in
 * sendingPackets and go out one per SendNextPacket call, blocking Send and closing until they end
 * or are cancelled. A one-second timer shows the seconds since the current node last received and
 * highlights nodes that received packets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;
using Timer = System.Windows.Forms.Timer;

namespace Alteza
{
	public partial class Messages : Form, ICommonMDI
	{
		/// <summary>
		/// The bool result is marshalled as one byte; the Send and Poll handlers treat false as a
		/// failed send and show an error.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public delegate bool SendPacket(string devName, byte[] packet);

		/// <summary>
		/// Links a tree node name to the panel type that edits it and to the range of received
		/// command types it accepts.
		/// </summary>
		private class CmdMapping
		{
			public string NodeName;

			public Type PanelType;

			public bool ReceivePackets;

			/// <summary>
			/// FurLibTypeStart and FurLibTypeEnd bound an inclusive range; the single-type
			/// constructor sets both to the same value, so the range holds one type.
			/// </summary>
			public FUR_CMD_NAME FurLibTypeStart;

			public FUR_CMD_NAME FurLibTypeEnd;

			/// <summary>
			/// Position of this node in Nodes, written by InitializeNodesArray; uint.MaxValue means
			/// the node is not in the tree.
			/// </summary>
			public uint PanelIdx;

			public CmdMapping(string nodeName, Type panelType, FUR_CMD_NAME furLibTypeStart, FUR_CMD_NAME furLibTypeEnd)
			{
				NodeName = nodeName;
				PanelType = panelType;
				FurLibTypeStart = furLibTypeStart;
				FurLibTypeEnd = furLibTypeEnd;
				PanelIdx = uint.MaxValue;
				ReceivePackets = true;
			}

			public CmdMapping(string nodeName, Type panelType, FUR_CMD_NAME furLibType)
			{
				NodeName = nodeName;
				PanelType = panelType;
				FurLibTypeStart = furLibType;
				FurLibTypeEnd = furLibType;
				PanelIdx = uint.MaxValue;
				ReceivePackets = true;
			}

			/// <summary>
			/// Panel-only mappings accept no received packets and leave both type fields at their
			/// default value.
			/// </summary>
			public CmdMapping(string nodeName, Type panelType)
			{
				NodeName = nodeName;
				PanelType = panelType;
				PanelIdx = uint.MaxValue;
				ReceivePackets = false;
			}

			/// <summary>
			/// Name-only mappings have no panel, so selecting such a node disables Send and Poll.
			/// </summary>
			public CmdMapping(string nodeName)
			{
				NodeName = nodeName;
				PanelType = null;
				PanelIdx = uint.MaxValue;
				ReceivePackets = false;
			}
		}

		/// <summary>
		/// Gets the port name and a baud rate; this form passes 460800 during an upload and 115200
		/// when an upload ends or is cancelled.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public delegate bool ConfigPort(string devName, uint baud);

		/// <summary>
		/// Per-node state kept for the life of the form, so a node's panel and last shown packet
		/// survive moving to another node and back.
		/// </summary>
		private class NodeData
		{
			public string NodeName;

			public Panel_Binary_Message Panel;

			/// <summary>
			/// Text last shown for this node, either hex pairs like "0A 1F " or a converted text
			/// line; re-shown when the node is selected again.
			/// </summary>
			public string CurDisplayPacket;

			/// <summary>
			/// Environment.TickCount when this node last received; -1 means never, which timer_Tick
			/// skips because it only counts values above zero.
			/// </summary>
			public int LastReceivedMessageTicks;

			public TreeNode treeNode;

			/// <summary>
			/// Passed on to TranstoStr and TranstoArray with the display; poll messages are shown
			/// with false and set messages with true.
			/// </summary>
			public bool dir;
		}

		private TreeView treeView;

		private ToolStrip toolStrip1;

		private ToolStripButton toolStripButtonSend;

		private SplitContainer splitContainer;

		private ToolStripButton toolStripButtonPoll;

		private SplitContainer splitContainerRight;

		private TextBox textBoxMessage;

		private ToolStripComboBox toolStripComboBoxDev;

		private ToolStripButton toolStripButtonLockMessageUpdate;

		private Timer timer;

		private ToolStripProgressBar toolStripProgressBarSend;

		private ToolStripButton toolStripButtonCancelSend;

		private ToolStripComboBox toolStripComboBoxMode;

		private IContainer components;

		/// <summary>
		/// Last non-negative index picked in the mode combo, restored when a panel that supports
		/// text mode is selected.
		/// </summary>
		private int modeBack;

		/// <summary>
		/// Shared by every instance, and InitializeNodesArray writes PanelIdx into it, so the
		/// indices there come from the most recently built form.
		/// </summary>
		private static Messages.CmdMapping[] CmdMappingTable;

		private SendPacket sendPacketHandler;

		private ConfigPort configPortHandler;

		/// <summary>
		/// Only nodes that matched CmdMappingTable, in depth-first tree order; CurSelectedIndex
		/// indexes this array.
		/// </summary>
		private Messages.NodeData[] Nodes;

		private StringBuilder sb;

		private int CurSelectedIndex;

		private bool LockMessageUpdate;

		private FUR_CMD_NAME lockedPacketType;

		/// <summary>
		/// While the display is locked, a held received packet; unlocking hands it to the current
		/// panel, passes it to Module1.rg and sets this back to null.
		/// </summary>
		private unsafe byte* lockedBuf;

		private uint lockedBufLen;

		private int LockedBufTickCount;

		/// <summary>
		/// Non-null only while a queued upload runs; Send and form closing both check it, and
		/// TerminateSendPacket clears it.
		/// </summary>
		private byte[][] sendingPackets;

		private int sendingPacketCnt;

		/// <summary>
		/// Number of packets after which SendNextPacket switches the port to 460800; 0 means no
		/// switch, since the count is at least 1 when compared.
		/// </summary>
		private int srecLength;

		private string sendPacketPortName;

		private bool PacketWaitPolled;

		/// <summary>
		/// Bytes 2 and 3 of the packet last sent from the queue.
		/// </summary>
		private byte[] ClsMsgIDToWait;

		/// <summary>
		/// previousReceivedIdx holds the Nodes indices painted green in the last tree update;
		/// packetReceivedIdx collects new ones and is the lock timer_Tick takes.
		/// </summary>
		private ArrayList previousReceivedIdx;

		private ArrayList packetReceivedIdx;

		private int LastUpdateTreeViewTick;

		private string StrError;

		private string StrNoDevice;

		private string StrPacketInQueueBloackedErr;

		private string StrPacketFailedErr;

		private string StrPacketInQueue;

		private string StrPacketInQueueErr;

		private string StrNote;

		private string StrFlashLocknote;

		private int status;

		private int dIndex;

		public event SendPacket SendPacketEvent
		{
			// Synchronized on the instance, so adding and removing handlers from different threads
			// do not lose each other's changes.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.sendPacketHandler = (SendPacket)Delegate.Combine(this.sendPacketHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.sendPacketHandler = (SendPacket)Delegate.Remove(this.sendPacketHandler, value);
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		[SpecialName]
		protected bool raise_SendPacketEvent(string value0, byte[] value1)
		{
			SendPacket sendPacket = this.sendPacketHandler;
			bool result;
			if (sendPacket == null)
			{
				result = false;
			}
			else
			{
				result = sendPacket(value0, value1);
			}
			return result;
		}

		public unsafe virtual void UpdateNMEA(string name, NMEA* nmea)
		{
		}

		public event ConfigPort ConfigPortEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.configPortHandler = (ConfigPort)Delegate.Combine(this.configPortHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.configPortHandler = (ConfigPort)Delegate.Remove(this.configPortHandler, value);
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		[SpecialName]
		protected bool raise_ConfigPortEvent(string value0, uint value1)
		{
			ConfigPort configPort = this.configPortHandler;
			bool result;
			if (configPort == null)
			{
				result = false;
			}
			else
			{
				result = configPort(value0, value1);
			}
			return result;
		}

		static Messages()
		{
			// Lookups stop at the first entry whose NodeName matches, so each name must appear
			// once; a name the tree lacks is never used.
			Messages.CmdMappingTable = new Messages.CmdMapping[]
			{
				new Messages.CmdMapping("NodeACK_ACK", typeof(Panel_ACK_NAK), FUR_CMD_NAME.ACK_ACK),
				new Messages.CmdMapping("NodeACK_NAK", typeof(Panel_ACK_NAK), FUR_CMD_NAME.ACK_NAK),
				new Messages.CmdMapping("NodeAID_INI", typeof(Panel_AID_INI), FUR_CMD_NAME.AID_INI),
				new Messages.CmdMapping("NodeAID_POSTIME", typeof(Panel_AID_POSTIME), FUR_CMD_NAME.AID_POSTIME),
				new Messages.CmdMapping("NodeAID_POS", typeof(Panel_AID_POS), FUR_CMD_NAME.AID_POS),
				new Messages.CmdMapping("NodeAID_TIME", typeof(Panel_AID_TIME), FUR_CMD_NAME.AID_TIME),
				new Messages.CmdMapping("NodeAID_PEPH_GPS", typeof(Panel_AID_PEPH_GPS), FUR_CMD_NAME.AID_PEPH_GPS),
				new Messages.CmdMapping("NodeAID_PEPH_BD", typeof(Panel_AID_PEPH_BD), FUR_CMD_NAME.AID_PEPH_BD),
				new Messages.CmdMapping("NodeCFG_SIMPLERST", typeof(Panel_CFG_SIMPLERST)),
				new Messages.CmdMapping("NodeCFG_SLEEP", typeof(Panel_CFG_SLEEP)),
				new Messages.CmdMapping("NodeCFG_PWRCTL", typeof(Panel_CFG_PWRCTL), FUR_CMD_NAME.CFG_PWRCTL),
				new Messages.CmdMapping("NodeCFG_FWUP", typeof(Panel_CFG_FWUP)),
				new Messages.CmdMapping("NodeCFG_PRT", typeof(Panel_CFG_PRT), FUR_CMD_NAME.CFG_PRT),
				new Messages.CmdMapping("NodeCFG_MSG", typeof(Panel_CFG_MSG), FUR_CMD_NAME.CFG_MSG),
				new Messages.CmdMapping("NodeCFG_PPS", typeof(Panel_CFG_PPS), FUR_CMD_NAME.CFG_PPS),
				new Messages.CmdMapping("NodeCFG_CFG", typeof(Panel_CFG_CFG)),
				new Messages.CmdMapping("NodeCFG_DOP", typeof(Panel_CFG_DOP), FUR_CMD_NAME.CFG_DOP),
				new Messages.CmdMapping("NodeCFG_ELEV", typeof(Panel_CFG_ELEV), FUR_CMD_NAME.CFG_ELEV),
				new Messages.CmdMapping("NodeCFG_NAVSAT", typeof(Panel_CFG_NAVSAT), FUR_CMD_NAME.CFG_NAVSAT),
				new Messages.CmdMapping("NodeCFG_HEIGHT", typeof(Panel_CFG_HEIGHT), FUR_CMD_NAME.CFG_HEIGHT),
				new Messages.CmdMapping("NodeBYPASSCOM", typeof(Panel_CFG_BYPASSCOM)),
				new Messages.CmdMapping("NodeCFG_ENG", typeof(Panel_CFG_ENG)),
				new Messages.CmdMapping("NodeCFG_ENG_FILTER", typeof(Panel_CFG_ENG_FILTER)),
				new Messages.CmdMapping("NodeCFG_ENG_RF", typeof(Panel_CFG_ENG_RF)),
				new Messages.CmdMapping("NodeCFG_NMEAVER", typeof(Panel_CFG_NMEAVER), FUR_CMD_NAME.CFG_NMEAVER),
				new Messages.CmdMapping("NodeCFG_SBAS", typeof(Panel_CFG_SBAS), FUR_CMD_NAME.CFG_SBAS),
				new Messages.CmdMapping("NodeCFG_SPDHOLD", typeof(Panel_CFG_SPDHOLD), FUR_CMD_NAME.CFG_SPDHOLD),
				new Messages.CmdMapping("NodeMON_VER", typeof(Panel_MON_VER), FUR_CMD_NAME.MON_VER),
				new Messages.CmdMapping("NodeMON_INFO", typeof(Panel_MON_INFO), FUR_CMD_NAME.MON_INFO),
				new Messages.CmdMapping("NodeMON_BIT", typeof(Panel_MON_BIT), FUR_CMD_NAME.MON_BIT),
				new Messages.CmdMapping("NodeMON_TRKCHAN", typeof(Panel_MON_TRKCHAN), FUR_CMD_NAME.MON_TRKCHAN),
				new Messages.CmdMapping("NodeNAV_POSECEF", typeof(Panel_NAV_POSECEF), FUR_CMD_NAME.NAV_POSECEF),
				new Messages.CmdMapping("NodeNAV_POSLLH", typeof(Panel_NAV_POSLLH), FUR_CMD_NAME.NAV_POSLLH),
				new Messages.CmdMapping("NodeNAV_STATUS", typeof(Panel_NAV_STATUS), FUR_CMD_NAME.NAV_STATUS),
				new Messages.CmdMapping("NodeNAV_DOP", typeof(Panel_NAV_DOP), FUR_CMD_NAME.NAV_DOP),
				new Messages.CmdMapping("NodeNAV_TIME", typeof(Panel_NAV_TIME), FUR_CMD_NAME.NAV_TIME),
				new Messages.CmdMapping("NodeNAV_VELECEF"),
				new Messages.CmdMapping("NodeNAV_VELNED"),
				new Messages.CmdMapping("NodeNAV_TIMEGPS"),
				new Messages.CmdMapping("NodeNAV_CLOCK", typeof(Panel_NAV_CLOCK), FUR_CMD_NAME.NAV_CLOCK),
				new Messages.CmdMapping("NodeNAV_SVINFO", typeof(Panel_NAV_SVINFO), FUR_CMD_NAME.NAV_SVINFO),
				new Messages.CmdMapping("NodeNAV_AUTO", typeof(Panel_NAV_AUTO), FUR_CMD_NAME.NAV_AUTO),
				new Messages.CmdMapping("NodeNAV_AHTS", typeof(Panel_NAV_AHTS), FUR_CMD_NAME.NAV_AHTS),
				new Messages.CmdMapping("NodeRXM_DUMPSBAS", typeof(Panel_TEMP_RECEIVE), FUR_CMD_NAME.RXM_DUMPSBAS),
				new Messages.CmdMapping("NodeRXM_DUMPTIME", typeof(Panel_TEMP_RECEIVE), FUR_CMD_NAME.RXM_DUMPTIME),
				new Messages.CmdMapping("NodeRXM_DUMPTRK", typeof(Panel_TEMP_RECEIVE), FUR_CMD_NAME.RXM_DUMPTRK),
				new Messages.CmdMapping("NodeRXM_DUMPINSACC", typeof(Panel_RXM_DUMPINS3D), FUR_CMD_NAME.RXM_DUMPINSACC),
				new Messages.CmdMapping("NodeRXM_DUMPINSGYRO", typeof(Panel_RXM_DUMPINS3D), FUR_CMD_NAME.RXM_DUMPINSGYRO),
				new Messages.CmdMapping("NodeRXM_DUMPINSCOMPASS", typeof(Panel_RXM_DUMPINS3D), FUR_CMD_NAME.RXM_DUMPINSCOMPASS),
				new Messages.CmdMapping("NodeRXM_DUMPINSTEMP", typeof(Panel_RXM_DUMPINSTEMP), FUR_CMD_NAME.RXM_DUMPINSTEMP),
				new Messages.CmdMapping("NodeRXM_DUMPBPS", typeof(Panel_RXM_DUMPBPS)),
				new Messages.CmdMapping("NodeRXM_DUMPRAW", typeof(Panel_RXM_DUMPRAW)),
				new Messages.CmdMapping("NodeRXM_DUMPMEAS", typeof(Panel_RXM_DUMPMEAS), FUR_CMD_NAME.RXM_DUMPMEAS),
				new Messages.CmdMapping("NodeRXM_DUMPDATA", typeof(Panel_RXM_DUMPDATA), FUR_CMD_NAME.RXM_DUMPDATA, FUR_CMD_NAME.RXM_DUMPDATA_END),
				new Messages.CmdMapping("NodeBOOT_RFF", typeof(Panel_BOOT_RFF)),
				new Messages.CmdMapping("NodeBOOT_PLL", typeof(Panel_BOOT_PLL)),
				new Messages.CmdMapping("NodeBOOT_DIV", typeof(Panel_BOOT_DIV)),
				new Messages.CmdMapping("NodeBOOT_UART", typeof(Panel_BOOT_UART)),
				new Messages.CmdMapping("NodeBOOT_SREC", typeof(Panel_BOOT_SREC)),
				new Messages.CmdMapping("NodeBOOT_YMODEM", typeof(Panel_BOOT_YMODEM)),
				new Messages.CmdMapping("NodeBOOT_START", typeof(Panel_BOOT_START)),
				new Messages.CmdMapping("NodeBOOT_VALIFLASHID", typeof(Panel_BOOT_VALIFLASHID), FUR_CMD_NAME.BOOT_VALIFLASHID),
				new Messages.CmdMapping("NodeBOOT_VALIFLASHERASE", typeof(Panel_BOOT_VALIFLASHERASE)),
				new Messages.CmdMapping("NodeBOOT_VALIFLASHWRITE", typeof(Panel_BOOT_VALIFLASHWRITE)),
				new Messages.CmdMapping("NodeBOOT_VALIFLASHREAD", typeof(Panel_BOOT_VALIFLASHREAD), FUR_CMD_NAME.BOOT_VALIFLASHREAD),
				new Messages.CmdMapping("NodeBOOT_VALIRFACQ", typeof(Panel_BOOT_VALIRFACQ), FUR_CMD_NAME.BOOT_VALIRFACQ),
				new Messages.CmdMapping("NodeBOOT_VALIRFSIN", typeof(Panel_BOOT_VALIRFSIN), FUR_CMD_NAME.BOOT_VALIRFSIN),
				new Messages.CmdMapping("NodeBOOT_VALIGPIO", typeof(Panel_BOOT_VALIGPIO), FUR_CMD_NAME.BOOT_VALIGPIO),
				new Messages.CmdMapping("NodeBOOT2_FIRMWARE", typeof(Panel_BOOT2_FIRMWARE)),
				new Messages.CmdMapping("NodeBOOT2_RFF", typeof(Panel_BOOT2_RFF)),
				new Messages.CmdMapping("NodeBOOT2_PLL", typeof(Panel_BOOT2_PLL)),
				new Messages.CmdMapping("NodeBOOT2_DIV", typeof(Panel_BOOT2_DIV)),
				new Messages.CmdMapping("NodeBOOT2_UART", typeof(Panel_BOOT2_UART)),
				new Messages.CmdMapping("NodeBOOT2_SREC", typeof(Panel_BOOT2_SREC)),
				new Messages.CmdMapping("NodeBOOT2_RUN", typeof(Panel_BOOT2_RUN)),
				new Messages.CmdMapping("NodeBOOT2_SPIFLSID", typeof(Panel_BOOT2_SPIFLSID), FUR_CMD_NAME.BOOT2_SPIFLSID),
				new Messages.CmdMapping("NodeBOOT2_SPIFLSERASE", typeof(Panel_BOOT2_SPIFLSERASE)),
				new Messages.CmdMapping("NodeBOOT2_SPIFLSWR", typeof(Panel_BOOT2_SPIFLSWR)),
				new Messages.CmdMapping("NodeBOOT2_SPIFLSRD", typeof(Panel_BOOT2_SPIFLSRD), FUR_CMD_NAME.BOOT2_SPIFLSRD),
				new Messages.CmdMapping("NodeBOOT2_WRITE", typeof(Panel_BOOT2_WRITE)),
				new Messages.CmdMapping("NodeBOOT2_READ", typeof(Panel_BOOT2_READ), FUR_CMD_NAME.BOOT2_READ),
				new Messages.CmdMapping("NodeBOOT2_VALIGPIO", typeof(Panel_BOOT2_VALIGPIO), FUR_CMD_NAME.BOOT2_VALIGPIO),
				new Messages.CmdMapping("NodeBOOT2_FLSOTPWRITE", typeof(Panel_BOOT2_FLSOTPWRITE)),
				new Messages.CmdMapping("NodeBOOT2_FLSOTPREAD", typeof(Panel_BOOT2_FLSOTPREAD), FUR_CMD_NAME.BOOT2_FLSOTPREAD),
				new Messages.CmdMapping("NodeBOOT2_FLSOTPERASE", typeof(Panel_BOOT2_FLSOTPERASE)),
				new Messages.CmdMapping("NodeBOOT2_FLSOTPLOCK", typeof(Panel_BOOT2_FLSOTPLOCK)),
				new Messages.CmdMapping("NodeBOOT2_SIMPLERST", typeof(Panel_BOOT2_SIMPLERST)),
				new Messages.CmdMapping("NodeBOOT2_HOSTBASE", typeof(Panel_BOOT2_HOSTBASE)),
				new Messages.CmdMapping("NodeBOOT2_IFCAP", typeof(Panel_BOOT2_IFCAP), FUR_CMD_NAME.BOOT2_IFCAP),
				new Messages.CmdMapping("NodeBOOT2_VALIRFACQ", typeof(Panel_BOOT2_VALIRFACQ), FUR_CMD_NAME.BOOT2_VALIRFACQ),
				new Messages.CmdMapping("NodeTEMP_ADD", typeof(Panel_TEMP_ADD), FUR_CMD_NAME.TEMP_ADD),
				new Messages.CmdMapping("NodeTEMP_SWAPUART", typeof(Panel_TEMP_SWAPUART)),
				new Messages.CmdMapping("NodeTEMP_MAXIM", typeof(Panel_TEMP_MAXIM), FUR_CMD_NAME.TEMP_MAXIM),
				new Messages.CmdMapping("NodeTEMP_CLICMD", typeof(Panel_TEMP_CLICMD), FUR_CMD_NAME.TEMP_CLICMD)
			};
		}

		public unsafe Messages()
		{
			// The flag is set only after every step has succeeded, so the finally block disposes
			// the form if any step throws.
			bool flag = false;
			try
			{
				// The tree must exist before InitializeNodesArray walks it, and the resource
				// strings are loaded before anything can show them.
				this.InitializeComponent();
				this.UpdateInternalMessageLanguage();
				this.InitializeNodesArray();
				this.sb = new StringBuilder();
				this.CurSelectedIndex = 0;
				// Copies the button state directly, because setting the field does not raise
				// CheckStateChanged here.
				this.LockMessageUpdate = this.toolStripButtonLockMessageUpdate.Checked;
				this.lockedBuf = null;
				this.previousReceivedIdx = new ArrayList();
				this.packetReceivedIdx = new ArrayList();
				this.LastUpdateTreeViewTick = 0;
				base.SetStyle(ControlStyles.ResizeRedraw, false);
				// Initial Status is 255; this form only stores it and hands it back.
				this.Status = 255;
				this.modeBack = 0;
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					base.Dispose(true);
				}
			}
		}

		public virtual void ReloadResource()
		{
			// When only the placeholder is listed, it is re-added so it shows in the new language;
			// device names are left as they are.
			if (this.toolStripComboBoxDev.Items.Count == 1 && this.toolStripComboBoxDev.Items[0].ToString() == this.StrNoDevice)
			{
				this.UpdateInternalMessageLanguage();
				this.toolStripComboBoxDev.Items.Clear();
				this.toolStripComboBoxDev.Items.Add(this.StrNoDevice);
				this.toolStripComboBoxDev.Text = this.toolStripComboBoxDev.Items[0].ToString();
			}
			else
			{
				this.UpdateInternalMessageLanguage();
			}
			ComponentResourceManager resources = new ComponentResourceManager(base.GetType());
			base.Text = (resources.GetString("$this.Text"));
			this.toolStripButtonSend.Text = (resources.GetString("toolStripButtonSend.Text"));
			this.toolStripButtonPoll.Text = (resources.GetString("toolStripButtonPoll.Text"));
			this.toolStripButtonLockMessageUpdate.Text = (resources.GetString("toolStripButtonLockMessageUpdate.Text"));
			// Rebuilding the items clears the selection, so the index is saved and put back;
			// putting it back raises SelectedIndexChanged.
			int selectedIndex = this.toolStripComboBoxMode.SelectedIndex;
			this.toolStripComboBoxMode.Items.Clear();
			object[] items = new object[]
			{
				resources.GetString("toolStripComboBoxMode.Items"),
				resources.GetString("toolStripComboBoxMode.Items1")
			};
			this.toolStripComboBoxMode.Items.AddRange(items);
			this.toolStripComboBoxMode.SelectedIndex = selectedIndex;
		}

		/// <summary>
		/// Lists only devices whose brand index is 0, the brand that speaks these messages. If none
		/// remain, the StrNoDevice placeholder is added so the combo box is never empty. DeviceIndex
		/// selects in the resulting list.
		/// </summary>
		public unsafe virtual ArrayList Configs
		{
			set
			{
				this.toolStripComboBoxDev.Items.Clear();
				IEnumerator enumerator = ArrayList.Synchronized(value).GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						DevConfigsWrapper devConfig = (DevConfigsWrapper)enumerator.Current;
						if (devConfig.devConfigs->brandInd == 0)
						{
							this.toolStripComboBoxDev.Items.Add(new string(Module1.lk(&devConfig.devConfigs->Name)));
						}
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				if (this.toolStripComboBoxDev.Items.Count == 0)
				{
					this.toolStripComboBoxDev.Items.Add(this.StrNoDevice);
				}
				// An index outside the new list leaves the combo text unchanged.
				if (this.DeviceIndex >= 0 && this.DeviceIndex < this.toolStripComboBoxDev.Items.Count)
				{
					this.toolStripComboBoxDev.Text = this.toolStripComboBoxDev.Items[this.DeviceIndex].ToString();
				}
			}
		}

		private void UpdateInternalMessageLanguage()
		{
			ComponentResourceManager resources = new ComponentResourceManager(base.GetType());
			this.StrError = (resources.GetString("StrError"));
			this.StrNoDevice = (resources.GetString("StrNoDevice"));
			this.StrPacketInQueueBloackedErr = (resources.GetString("StrPacketInQueueBloackedErr"));
			this.StrPacketFailedErr = (resources.GetString("StrPacketFailedErr"));
			this.StrPacketInQueueErr = (resources.GetString("StrPacketInQueueErr"));
			this.StrPacketInQueue = (resources.GetString("StrPacketInQueue"));
			this.StrNote = (resources.GetString("StrNote"));
			this.StrFlashLocknote = (resources.GetString("StrFlashLocknote"));
		}

		private void InitializeNodesArray()
		{
			// Starts empty and grows in steps of 20, then is cut to the final count at the end of
			// the walk.
			this.Nodes = new Messages.NodeData[0];
			TreeNode treeNode = this.treeView.Nodes[0];
			int num = 0;
			// Depth-first walk over the whole tree without recursion; treeNode is the next node to
			// look at, and null ends the walk.
			while (treeNode != null)
			{
				Messages.CmdMapping foundMapping = null;
				Messages.CmdMapping[] cmdMappingTable = Messages.CmdMappingTable;
				for (int i = 0; i < cmdMappingTable.Length; i++)
				{
					Messages.CmdMapping cmdMapping = cmdMappingTable[i];
					if (treeNode.Name == cmdMapping.NodeName)
					{
						foundMapping = cmdMapping;
						break;
					}
				}
				if (foundMapping != null)
				{
					// Both the static mapping and Nodes get the same index num, which counts only
					// matched nodes.
					foundMapping.PanelIdx = (uint)num;
					if (this.Nodes.Length <= num)
					{
						Array.Resize<Messages.NodeData>(ref this.Nodes, num + 20);
					}
					this.Nodes[num] = new Messages.NodeData();
					this.Nodes[num].NodeName = treeNode.Name;
					this.Nodes[num].LastReceivedMessageTicks = -1;
					this.Nodes[num].treeNode = treeNode;
					num++;
				}
				else if (treeNode.Nodes.Count == 0)
				{
					bool movedToSibling = false;
					// Climbs through parents until a next sibling is found; a node met with no
					// children is removed, after the walk has stepped off it, so the walk never
					// stands on a removed node.
					do
					{
						TreeNode nodeToRemove = null;
						if (treeNode.Nodes.Count == 0)
						{
							nodeToRemove = treeNode;
						}
						if (treeNode.NextNode != null)
						{
							treeNode = treeNode.NextNode;
							movedToSibling = true;
						}
						else
						{
							treeNode = treeNode.Parent;
						}
						if (nodeToRemove != null)
						{
							this.treeView.Nodes.Remove(nodeToRemove);
						}
					}
					while (treeNode != null && !movedToSibling);
					// treeNode already points at the next node to look at, so the
					// descend-or-advance step below is skipped.
					continue;
				}
				// Unmatched nodes that have children are group nodes; the walk goes into their
				// first child.
				if (treeNode.Nodes.Count > 0)
				{
					treeNode = treeNode.Nodes[0];
				}
				else
				{
					// Past the last child, climbs until some ancestor has a next sibling; reaching
					// the root level with none leaves null and ends the walk.
					while (treeNode != null && treeNode.NextNode == null)
					{
						treeNode = treeNode.Parent;
					}
					if (treeNode != null)
					{
						treeNode = treeNode.NextNode;
					}
				}
			}
			Array.Resize<Messages.NodeData>(ref this.Nodes, num);
		}

		/// <summary>
		/// Always hex, whatever the mode: each byte becomes two uppercase digits and a space, so
		/// 0x0A, 0x1F gives "0A 1F ".
		/// </summary>
		private unsafe void ShowHex(byte* input, uint length, [MarshalAs(UnmanagedType.U1)] bool dir)
		{
			this.sb.Length = 0;
			for (uint num = 0u; num < length; num += 1u)
			{
				this.sb.Append(Convert.ToString((int)input[num], 16).ToUpper().PadLeft(2, '0'));
				this.sb.Append(" ");
			}
			// The text is stored even while locked, so unlocking or reselecting can show it later.
			this.Nodes[this.CurSelectedIndex].CurDisplayPacket = this.sb.ToString();
			this.Nodes[this.CurSelectedIndex].dir = dir;
			if (!this.LockMessageUpdate)
			{
				this.textBoxMessage.Text = this.Nodes[this.CurSelectedIndex].CurDisplayPacket;
			}
		}

		/// <summary>
		/// A null input only clears the text box, unless the display is locked, and leaves the
		/// node's stored packet alone.
		/// </summary>
		private void ShowHex(byte[] input, [MarshalAs(UnmanagedType.U1)] bool dir)
		{
			if (input == null)
			{
				if (!this.LockMessageUpdate)
				{
					this.textBoxMessage.Clear();
				}
			}
			else
			{
				// In mode 1 the bytes are turned into text by TranstoStr; in any other mode they
				// are shown as hex pairs.
				if (this.toolStripComboBoxMode.SelectedIndex != 1)
				{
					this.sb.Length = 0;
					for (int i = 0; i < input.Length; i++)
					{
						this.sb.Append(Convert.ToString((int)input[i], 16).ToUpper().PadLeft(2, '0'));
						this.sb.Append(" ");
					}
					this.Nodes[this.CurSelectedIndex].CurDisplayPacket = this.sb.ToString();
					this.Nodes[this.CurSelectedIndex].dir = dir;
				}
				else
				{
					this.Nodes[this.CurSelectedIndex].CurDisplayPacket = this.TranstoStr(input, dir);
					this.Nodes[this.CurSelectedIndex].dir = dir;
				}
				if (!this.LockMessageUpdate)
				{
					this.textBoxMessage.Text = this.Nodes[this.CurSelectedIndex].CurDisplayPacket;
				}
			}
		}

		private void ShowStr(string input, [MarshalAs(UnmanagedType.U1)] bool dir)
		{
			this.Nodes[this.CurSelectedIndex].CurDisplayPacket = input;
			this.Nodes[this.CurSelectedIndex].dir = dir;
			if (!this.LockMessageUpdate)
			{
				this.textBoxMessage.Text = this.Nodes[this.CurSelectedIndex].CurDisplayPacket;
			}
		}

		/// <summary>
		/// Runs one tick at once and then starts the interval again, so the next automatic tick
		/// comes a full interval later.
		/// </summary>
		private void ResetTimer()
		{
			this.timer.Stop();
			this.timer_Tick(null, null);
			this.timer.Start();
		}

		/// <summary>
		/// Clearing sendingPackets is what lets Send and form closing go ahead again.
		/// </summary>
		private void TerminateSendPacket()
		{
			this.ClsMsgIDToWait = null;
			this.sendingPackets = null;
			this.toolStripProgressBarSend.Visible = false;
			this.toolStripButtonCancelSend.Visible = false;
		}

		/// <summary>
		/// Sends the next queued packet and moves sendingPacketCnt past it; once all are sent, it
		/// ends the upload and sets the port to 115200.
		/// </summary>
		private void SendNextPacket()
		{
			byte[][] array = this.sendingPackets;
			int num = this.sendingPacketCnt;
			if (num >= array.Length)
			{
				this.TerminateSendPacket();
				this.raise_ConfigPortEvent(this.sendPacketPortName, 115200u);
			}
			else
			{
				if (this.ClsMsgIDToWait == null)
				{
					this.ClsMsgIDToWait = new byte[2];
				}
				// The two bytes are read before the counter moves, so they belong to the packet
				// sent in this call.
				this.ClsMsgIDToWait[0] = array[num][2];
				this.ClsMsgIDToWait[1] = this.sendingPackets[this.sendingPacketCnt][3];
				int num2 = this.sendingPacketCnt;
				byte[] packet = this.sendingPackets[num2];
				this.sendingPacketCnt = num2 + 1;
				this.raise_SendPacketEvent(this.sendPacketPortName, packet);
				// Compared after the increment: with srecLength 3, the switch to 460800 follows
				// the third packet sent.
				if (this.srecLength == this.sendingPacketCnt)
				{
					this.raise_ConfigPortEvent(this.sendPacketPortName, 460800u);
				}
				// Percent of packets sent, using integer division: 3 of 10 gives 30, and the last
				// packet gives 100.
				this.toolStripProgressBarSend.Value = this.sendingPacketCnt * 100 / this.sendingPackets.Length;
			}
		}

		/// <summary>
		/// Sends the last packet SendNextPacket sent again; it needs at least one to have been
		/// sent, or the index is -1.
		/// </summary>
		private void ResendPacket()
		{
			this.raise_SendPacketEvent(this.sendPacketPortName, this.sendingPackets[this.sendingPacketCnt - 1]);
		}

		private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			Panel_Binary_Message panel_Binary_Message = null;
			// Unchecking first can raise CheckStateChanged, which gives a held packet to the
			// previous node's panel, because CurSelectedIndex has not moved yet.
			this.toolStripButtonLockMessageUpdate.Checked = false;
			string name = e.Node.Name;
			this.splitContainerRight.Panel1.Controls.Clear();
			// Group nodes are not in Nodes; for them CurSelectedIndex keeps its old value.
			for (int i = 0; i < this.Nodes.Length; i++)
			{
				if (this.Nodes[i].NodeName == name)
				{
					Messages.NodeData nodeData = this.Nodes[i];
					if (nodeData.Panel != null)
					{
						panel_Binary_Message = nodeData.Panel;
					}
					this.CurSelectedIndex = i;
					break;
				}
			}
			// No panel kept yet: one is created from the mapping and its events are wired once,
			// since the panel is then kept in NodeData.
			if (panel_Binary_Message == null)
			{
				Messages.CmdMapping[] cmdMappingTable = Messages.CmdMappingTable;
				for (int i = 0; i < cmdMappingTable.Length; i++)
				{
					Messages.CmdMapping cmdMapping = cmdMappingTable[i];
					if (name == cmdMapping.NodeName)
					{
						Type panelType = cmdMapping.PanelType;
						if (panelType != null)
						{
							panel_Binary_Message = (Activator.CreateInstance(panelType) as Panel_Binary_Message);
						}
						break;
					}
				}
				// Group nodes and mappings without a panel type end here, with Send and Poll
				// disabled and the text box cleared.
				if (panel_Binary_Message == null)
				{
					this.toolStripButtonPoll.Enabled = false;
					this.toolStripButtonSend.Enabled = false;
					this.toolStripComboBoxMode.Visible = false;
					this.ShowHex(null, true);
					return;
				}
				panel_Binary_Message.PacketChangedEvent += new Panel_Binary_Message.PacketChanged(this.ShowHex);
				panel_Binary_Message.CanPollChanged += new EventHandler(this.Panel_CanPollChanged);
				panel_Binary_Message.CanSetChanged += new EventHandler(this.Panel_CanSetChanged);
				panel_Binary_Message.CheckTxtChanged += new EventHandler(this.Panel_CheckTxtChanged);
			}
			if (name == "NodeACK_ACK")
			{
				panel_Binary_Message.toolStripLabelMsgName.Text = ("ACK-ACK");
			}
			else if (name == "NodeACK_NAK")
			{
				panel_Binary_Message.toolStripLabelMsgName.Text = ("ACK-NAK");
			}
			else if (name == "NodeRXM_DUMPINSACC")
			{
				panel_Binary_Message.toolStripLabelMsgName.Text = ("RXM-DUMPINSACC (Accelerometer data)");
			}
			else if (name == "NodeRXM_DUMPINSGYRO")
			{
				panel_Binary_Message.toolStripLabelMsgName.Text = ("RXM-DUMPINSGYRO (Gyroscope data)");
			}
			else if (name == "NodeRXM_DUMPINSCOMPASS")
			{
				panel_Binary_Message.toolStripLabelMsgName.Text = ("RXM-DUMPINSCOMPASS (compass data)");
			}
			this.Nodes[this.CurSelectedIndex].Panel = panel_Binary_Message;
			this.splitContainerRight.Panel1.Controls.Add(panel_Binary_Message);
			this.toolStripButtonPoll.Enabled = panel_Binary_Message.CanPoll;
			this.toolStripButtonSend.Enabled = panel_Binary_Message.CanSet;
			// Setting -1 makes the mode handler return early, so modeBack keeps the user's last
			// choice for the next panel that supports text.
			if (!panel_Binary_Message.TxtEn)
			{
				this.toolStripComboBoxMode.SelectedIndex = -1;
			}
			else
			{
				this.toolStripComboBoxMode.SelectedIndex = this.modeBack;
			}
			this.toolStripComboBoxMode.Visible = panel_Binary_Message.TxtEn;
			// A packet shown before is shown again; otherwise a pollable panel shows its poll
			// message as a preview.
			if (!string.IsNullOrEmpty(this.Nodes[this.CurSelectedIndex].CurDisplayPacket))
			{
				this.textBoxMessage.Text = this.Nodes[this.CurSelectedIndex].CurDisplayPacket;
			}
			else if (panel_Binary_Message.CanPoll)
			{
				this.ShowHex(panel_Binary_Message.GetPollMsg(), false);
			}
			if (!panel_Binary_Message.CanPoll || !panel_Binary_Message.AutoPoll)
			{
				return;
			}
			// In text mode the poll message is converted by TranstoStr and sent as ASCII bytes; in
			// binary mode the raw bytes are sent only when a device is selected.
			if (this.toolStripComboBoxMode.SelectedIndex == 1)
			{
				string text = this.TranstoStr(panel_Binary_Message.GetPollMsg(), false);
				this.raise_SendPacketEvent(this.toolStripComboBoxDev.SelectedItem.ToString(), Encoding.ASCII.GetBytes(text));
				return;
			}
			if (this.toolStripComboBoxDev.SelectedIndex >= 0)
			{
				this.raise_SendPacketEvent(this.toolStripComboBoxDev.SelectedItem.ToString(), panel_Binary_Message.GetPollMsg());
			}
		}

		/// <summary>
		/// Refused while a multi-packet upload is still queued. OnePacket sends one message,
		/// MultiPacket sends all messages immediately, and the remaining types go through the paced
		/// queue run by SendNextPacket.
		/// </summary>
		private void toolStripButtonSend_Click(object sender, EventArgs e)
		{
			// Typed values are committed first so GetSetMsg and GetSetMsgs build from what the
			// boxes show.
			this.CommitTypedValues(this.splitContainerRight.Panel1);
			if (this.sendingPackets != null)
			{
				MessageBox.Show(this, this.StrPacketInQueueBloackedErr, this.StrError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			int currSelectedIndex = this.CurSelectedIndex;
			Messages.NodeData nodeData = this.Nodes[currSelectedIndex];
			// Index 78 is a position in Nodes, counted in tree order by InitializeNodesArray; that
			// node asks OK or Cancel before sending.
			if (currSelectedIndex == 78)
			{
				DialogResult dialogResult = MessageBox.Show(this, this.StrNote, this.StrFlashLocknote, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
				if (dialogResult == DialogResult.Cancel)
				{
					return;
				}
			}
			if (nodeData.Panel.TypeToSend == Panel_Binary_Message.PacketSendType.OnePacket)
			{
				bool flag;
				if (this.toolStripComboBoxMode.SelectedIndex == 1)
				{
					string text = this.TranstoStr(nodeData.Panel.GetSetMsg(), true);
					flag = this.raise_SendPacketEvent(this.toolStripComboBoxDev.SelectedItem.ToString(), Encoding.ASCII.GetBytes(text));
				}
				else
				{
					flag = this.raise_SendPacketEvent(this.toolStripComboBoxDev.SelectedItem.ToString(), nodeData.Panel.GetSetMsg());
				}
				if (!flag)
				{
					MessageBox.Show(this.StrPacketFailedErr, this.StrError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
			else if (nodeData.Panel.TypeToSend == Panel_Binary_Message.PacketSendType.MultiPacket)
			{
				string devName = this.toolStripComboBoxDev.SelectedItem.ToString();
				byte[][] setMsgs = nodeData.Panel.GetSetMsgs();
				// Each message goes out at once, with no pacing, and the send results are not
				// checked.
				for (int i = 0; i < setMsgs.Length; i++)
				{
					this.raise_SendPacketEvent(devName, setMsgs[i]);
				}
			}
			else
			{
				// The YMODEM panel must read its file before GetSetMsgs is called, and its
				// srecLength sets when the baud rate switches; other uploads do not switch.
				this.srecLength = 0;
				if (nodeData.Panel.GetType() == typeof(Panel_BOOT_YMODEM))
				{
					((Panel_BOOT_YMODEM)nodeData.Panel).ReadFileUpdatePackets();
					this.srecLength = ((Panel_BOOT_YMODEM)nodeData.Panel).srecLength;
				}
				// Set true only for MultiPoll panels; every other queued type stores false.
				this.PacketWaitPolled = (nodeData.Panel.TypeToSend == Panel_Binary_Message.PacketSendType.MultiPoll);
				this.sendingPackets = nodeData.Panel.GetSetMsgs();
				// A panel with nothing to send leaves sendingPackets null, so no upload starts and
				// Send stays free.
				if (this.sendingPackets == null)
				{
					return;
				}
				this.sendingPacketCnt = 0;
				this.sendPacketPortName = this.toolStripComboBoxDev.SelectedItem.ToString();
				this.toolStripProgressBarSend.Visible = true;
				this.toolStripButtonCancelSend.Visible = true;
				// Sends only the first packet; each later call to SendNextPacket sends the next
				// one.
				this.SendNextPacket();
			}
		}

		private void toolStripButtonPoll_Click(object sender, EventArgs e)
		{
			this.CommitTypedValues(this.splitContainerRight.Panel1);
			bool flag;
			if (this.toolStripComboBoxMode.SelectedIndex == 1)
			{
				string text = this.TranstoStr(this.Nodes[this.CurSelectedIndex].Panel.GetPollMsg(), false);
				flag = this.raise_SendPacketEvent(this.toolStripComboBoxDev.SelectedItem.ToString(), Encoding.ASCII.GetBytes(text));
			}
			else
			{
				flag = this.raise_SendPacketEvent(this.toolStripComboBoxDev.SelectedItem.ToString(), this.Nodes[this.CurSelectedIndex].Panel.GetPollMsg());
			}
			// Failure here shows a fixed English message, not the resource strings used by Send.
			if (!flag)
			{
				MessageBox.Show("Check port", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Under mono a NumericUpDown's Value can stay behind the number typed into it; before a packet
		/// is built, each box of the shown panel takes the number it shows, kept within its range.
		/// </summary>
		private void CommitTypedValues(Control parent)
		{
			foreach (Control control in parent.Controls)
			{
				NumericUpDown box = control as NumericUpDown;
				decimal typed;
				// Text that does not parse as a decimal is left alone; a parsed value is clamped,
				// so 300 in a box with Maximum 255 becomes 255.
				if (box != null && decimal.TryParse(box.Text, out typed))
					box.Value = Math.Max(box.Minimum, Math.Min(box.Maximum, typed));
				// Recurses into every child, so boxes nested in group boxes or panels are reached
				// too.
				this.CommitTypedValues(control);
			}
		}

		private unsafe void toolStripButtonLockMessageUpdate_CheckStateChanged(object sender, EventArgs e)
		{
			this.LockMessageUpdate = this.toolStripButtonLockMessageUpdate.Checked;
			if (!this.LockMessageUpdate)
			{
				Messages.NodeData nodeData = this.Nodes[this.CurSelectedIndex];
				byte* ptr = this.lockedBuf;
				// Only a packet held during the lock is delivered; with none held, unlocking only
				// refreshes the text box.
				if (ptr != null)
				{
					nodeData.Panel.PacketReceived(this.lockedPacketType, ptr, this.lockedBufLen);
					Module1.rg((void*)this.lockedBuf);
					this.lockedBuf = null;
					// Uses the tick when the held packet arrived, so the elapsed count shows its
					// real age, then runs a tick at once to show it.
					nodeData.LastReceivedMessageTicks = this.LockedBufTickCount;
					this.timer_Tick(null, null);
				}
				this.textBoxMessage.Text = nodeData.CurDisplayPacket;
			}
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			Messages.NodeData nodeData = this.Nodes[this.CurSelectedIndex];
			int lastReceivedMessageTicks = nodeData.LastReceivedMessageTicks;
			// unchecked subtraction stays right when TickCount wraps: received at 5000 and now
			// 12500 gives 7500 ms, shown as 7 seconds.
			int num = unchecked(Environment.TickCount - lastReceivedMessageTicks);
			if (lastReceivedMessageTicks > 0)
			{
				Panel_Binary_Message panel = nodeData.Panel;
				if (panel != null)
				{
					panel.UpdateElapsedSecs(num / 1000);
				}
			}
			// The tree is repainted at most once per 800 ms, even when ticks are also forced by
			// ResetTimer or by unlocking.
			if (unchecked(Environment.TickCount - this.LastUpdateTreeViewTick) > 800)
			{
				Monitor.Enter(this.packetReceivedIdx);
				if (this.previousReceivedIdx.Count > 0)
				{
					IEnumerator enumerator = this.previousReceivedIdx.GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							int num2 = (int)enumerator.Current;
							// Nodes green since the last update are reset first, so a node in both
							// lists ends green, and a node stays green for one round after its
							// last packet.
							Color color = Color.Transparent;
							this.Nodes[num2].treeNode.BackColor = color;
						}
					}
					finally
					{
						IDisposable disposable = enumerator as IDisposable;
						if (disposable != null)
						{
							disposable.Dispose();
						}
					}
				}
				if (this.packetReceivedIdx.Count > 0)
				{
					IEnumerator enumerator = this.packetReceivedIdx.GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							int num3 = (int)enumerator.Current;
							Color color2 = Color.PaleGreen;
							this.Nodes[num3].treeNode.BackColor = color2;
						}
					}
					finally
					{
						IDisposable disposable2 = enumerator as IDisposable;
						if (disposable2 != null)
						{
							disposable2.Dispose();
						}
					}
				}
				// The current set becomes the previous one and collection starts over, all while
				// the lock is held.
				this.previousReceivedIdx.Clear();
				this.previousReceivedIdx.AddRange(this.packetReceivedIdx);
				this.packetReceivedIdx.Clear();
				Monitor.Exit(this.packetReceivedIdx);
				this.LastUpdateTreeViewTick = Environment.TickCount;
			}
		}

		/// <summary>
		/// Uses the current node's panel rather than the sender; only the shown panel is wired to
		/// these buttons.
		/// </summary>
		private void Panel_CanPollChanged(object sender, EventArgs e)
		{
			Messages.NodeData nodeData = this.Nodes[this.CurSelectedIndex];
			if (nodeData.Panel != null)
			{
				this.toolStripButtonPoll.Enabled = nodeData.Panel.CanPoll;
			}
		}

		private void Panel_CanSetChanged(object sender, EventArgs e)
		{
			Messages.NodeData nodeData = this.Nodes[this.CurSelectedIndex];
			if (nodeData.Panel != null)
			{
				this.toolStripButtonSend.Enabled = nodeData.Panel.CanSet;
			}
		}

		private void Panel_CheckTxtChanged(object sender, EventArgs e)
		{
			Messages.NodeData nodeData = this.Nodes[this.CurSelectedIndex];
			if (nodeData.Panel != null)
			{
				this.toolStripComboBoxMode.Visible = nodeData.Panel.TxtEn;
			}
		}

		private void Messages_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Closing is refused while an upload is queued, because sendingPackets is still
			// non-null.
			if (this.sendingPackets != null)
			{
				MessageBox.Show(this, this.StrPacketInQueueErr, this.StrPacketInQueue, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				e.Cancel = true;
			}
		}

		private void toolStripButtonCancelSend_Click(object sender, EventArgs e)
		{
			this.TerminateSendPacket();
			// As at the end or abort of an upload, the port goes back to 115200 (after 460800).
			this.raise_ConfigPortEvent(this.sendPacketPortName, 115200u);
		}

		public virtual int Status
		{
			get
			{
				return this.status;
			}
			set
			{
				this.status = value;
			}
		}

		public virtual int DeviceIndex
		{
			get
			{
				return this.dIndex;
			}
			set
			{
				this.dIndex = value;
			}
		}

		private void toolStripComboBoxMode_SelectedIndexChanged(object sender, EventArgs e)
		{
			Panel_Binary_Message panel = null;
			if (this.toolStripComboBoxMode.SelectedIndex < 0)
			{
				// -1 comes from treeView_AfterSelect for panels without text mode; returning keeps
				// modeBack unchanged.
				return;
			}
			this.modeBack = this.toolStripComboBoxMode.SelectedIndex;
			string name = this.treeView.SelectedNode.Name;
			if (panel == null)
			{
				Messages.CmdMapping[] cmdMappingTable = Messages.CmdMappingTable;
				for (int i = 0; i < cmdMappingTable.Length; i++)
				{
					Messages.CmdMapping cmdMapping = cmdMappingTable[i];
					if (name == cmdMapping.NodeName)
					{
						Type panelType = cmdMapping.PanelType;
						if (panelType != null)
						{
							Activator.CreateInstance(panelType);
						}
						break;
					}
				}
			}
			string text = this.Nodes[this.CurSelectedIndex].CurDisplayPacket;
			// Nothing has been shown for this node yet, so there is nothing to convert.
			if (text == null)
			{
				return;
			}
			if (this.toolStripComboBoxMode.SelectedIndex == 1)
			{
				// A hex display is longer than 4 chars and does not start with "$PHD"; "0A 1F "
				// splits into 0x0A and 0x1F, which ShowHex then shows as text in mode 1.
				if (text.Length > 4 && this.GetDataType(text) == 0)
				{
					char[] separator = new char[]
					{
						' '
					};
					string[] array = text.Split(separator, StringSplitOptions.RemoveEmptyEntries);
					int num = array.Length;
					byte[] array2 = new byte[num];
					for (int j = 0; j < num; j++)
					{
						array2[j] = (byte)Convert.ToUInt32(array[j], 16);
					}
					this.ShowHex(array2, this.Nodes[this.CurSelectedIndex].dir);
					return;
				}
			}
			else if (this.GetDataType(text) != 0)
			{
				byte[] input = this.TranstoArray(text, this.Nodes[this.CurSelectedIndex].dir);
				this.ShowHex(input, this.Nodes[this.CurSelectedIndex].dir);
			}
		}

		/// <summary>
		/// 1 for strings starting "$PHD", so "$PHD,1" gives 1; anything else, including strings
		/// under 4 chars, gives 0.
		/// </summary>
		private int GetDataType(string data)
		{
			int result = 0;
			if (data.Length >= 4 && data.Substring(0, 4).CompareTo("$PHD") == 0)
			{
				result = 1;
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool IsValid(string strdata)
		{
			// Needs a leading '$', a '*', and two hex digits after the '*'; the checksum XORs
			// every char between '$' and '*'.
			if (strdata.Length == 0)
			{
				return false;
			}
			if (strdata[0] == '$' && strdata.IndexOf('*') != -1)
			{
				int num = strdata.IndexOf('*');
				// For "$AB*03", '*' is at 3 and 3 + 3 = 6 fits the length of 6; 'A' ^ 'B' = 0x41 ^
				// 0x42 = 0x03, which matches "03".
				if (num + 3 > strdata.Length)
				{
					return false;
				}
				// Chars after '*' that are not hex digits make Convert.ToUInt32 throw instead of
				// returning false.
				int num2 = (int)Convert.ToUInt32(strdata.Substring(num + 1, 2), 16);
				short num3 = 0;
				for (int i = 1; i < num; i++)
				{
					num3 = (short)((int)strdata[i] ^ (int)num3);
				}
				return num3 == num2;
			}
			return false;
		}

		/// <summary>
		/// XORs every char after the first to the end of Msg, so Msg must not include the '*' part:
		/// "$AB" gives 0x41 ^ 0x42 = 3, returned as "03".
		/// </summary>
		private string TxtCrcCalc(string Msg)
		{
			short num = 0;
			int length = Msg.Length;
			for (int i = 1; i < length; i++)
			{
				num = (short)((int)Msg[i] ^ (int)num);
			}
			return num.ToString("X2");
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// The components are disposed first, and base.Dispose(true) runs even if that throws.
			if (disposing)
			{
				try
				{
					this.DisposeComponents();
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

		private void DisposeComponents()
		{
			IContainer container = this.components;
			if (container != null)
			{
				container.Dispose();
			}
		}

		/// <summary>
		/// Name is the key used by InitializeNodesArray and the mode handler to find mappings; text
		/// is only what the tree shows.
		/// </summary>
		private static TreeNode NewNode(string name, string text, params TreeNode[] children)
		{
			TreeNode node = new TreeNode(text, children);
			node.Name = name;
			return node;
		}

		/// <summary>
		/// Builds the split layout, the message tree, the toolbar and the timer, which is enabled
		/// at a 1000 ms interval, and wires every handler. Tree node names must match
		/// CmdMappingTable entries, or InitializeNodesArray drops the leaf nodes whose names do not
		/// match.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(Messages));
			this.splitContainer = new SplitContainer();
			this.treeView = new TreeView();
			this.splitContainerRight = new SplitContainer();
			this.textBoxMessage = new TextBox();
			this.toolStrip1 = new ToolStrip();
			this.toolStripButtonSend = new ToolStripButton();
			this.toolStripButtonPoll = new ToolStripButton();
			this.toolStripButtonLockMessageUpdate = new ToolStripButton();
			this.toolStripComboBoxMode = new ToolStripComboBox();
			this.toolStripProgressBarSend = new ToolStripProgressBar();
			this.toolStripButtonCancelSend = new ToolStripButton();
			this.toolStripComboBoxDev = new ToolStripComboBox();
			this.timer = new Timer(this.components);
			((ISupportInitialize)this.splitContainer).BeginInit();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			((ISupportInitialize)this.splitContainerRight).BeginInit();
			this.splitContainerRight.Panel2.SuspendLayout();
			this.splitContainerRight.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			base.SuspendLayout();
			resources.ApplyResources(this.splitContainer, "splitContainer");
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Panel1.Controls.Add(this.treeView);
			this.splitContainer.Panel2.Controls.Add(this.splitContainerRight);
			this.splitContainer.TabStop = false;
			resources.ApplyResources(this.treeView, "treeView");
			this.treeView.Name = "treeView";
			// The nodes are built here: mono cannot read TreeNodes from resources. The four AID
			// nodes whose panels are not written and the three NAV nodes without a panel are left out.
			TreeNode[] nodes = new TreeNode[]
			{
				NewNode("NodeACK", "ACK",
					NewNode("NodeACK_ACK", "ACK-ACK"),
					NewNode("NodeACK_NAK", "ACK-NAK")),
				NewNode("NodeAID", "AID",
					NewNode("NodeAID_PEPH_GPS", "AID-PEPH-GPS"),
					NewNode("NodeAID_PEPH_BD", "AID-PEPH-BD")),
				NewNode("NodeCFG", "CFG",
					NewNode("NodeCFG_SIMPLERST", "CFG-SIMPLERST"),
					NewNode("NodeCFG_SLEEP", "CFG-SLEEP"),
					NewNode("NodeCFG_PWRCTL", "CFG-PWRCTL"),
					NewNode("NodeCFG_FWUP", "CFG-FWUP"),
					NewNode("NodeCFG_PRT", "CFG-PRT"),
					NewNode("NodeCFG_MSG", "CFG-MSG"),
					NewNode("NodeCFG_PPS", "CFG-PPS"),
					NewNode("NodeCFG_CFG", "CFG-CFG"),
					NewNode("NodeCFG_DOP", "CFG-DOP"),
					NewNode("NodeCFG_ELEV", "CFG-ELEV"),
					NewNode("NodeCFG_NAVSAT", "CFG-NAVSAT"),
					NewNode("NodeCFG_HEIGHT", "CFG-HEIGHT"),
					NewNode("NodeBYPASSCOM", "BYPASSCOM"),
					NewNode("NodeCFG_ENG", "CFG-ENG"),
					NewNode("NodeCFG_ENG_FILTER", "CFG-ENG-FILTER"),
					NewNode("NodeCFG_ENG_RF", "CFG-ENG-RF"),
					NewNode("NodeCFG_NMEAVER", "CFG-NMEAVER"),
					NewNode("NodeCFG_SBAS", "CFG-SBAS"),
					NewNode("NodeCFG_SPDHOLD", "CFG-SPDHOLD")),
				NewNode("NodeMON", "MON",
					NewNode("NodeMON_VER", "MON-VER"),
					NewNode("NodeMON_INFO", "MON-INFO"),
					NewNode("NodeMON_BIT", "MON-BIT"),
					NewNode("NodeMON_TRKCHAN", "MON-TRKCHAN")),
				NewNode("NodeNAV", "NAV",
					NewNode("NodeNAV_POSECEF", "NAV-POSECEF"),
					NewNode("NodeNAV_POSLLH", "NAV-POSLLH"),
					NewNode("NodeNAV_STATUS", "NAV-STATUS"),
					NewNode("NodeNAV_DOP", "NAV-DOP"),
					NewNode("NodeNAV_TIME", "NAV-TIME"),
					NewNode("NodeNAV_CLOCK", "NAV-CLOCK"),
					NewNode("NodeNAV_SVINFO", "NAV-SVINFO"),
					NewNode("NodeNAV_AUTO", "NAV-AUTO"),
					NewNode("NodeNAV_AHTS", "NAV-AHTS")),
				NewNode("NodeRXM", "RXM",
					NewNode("NodeRXM_DUMPSBAS", "RXM-DUMPSBAS"),
					NewNode("NodeRXM_DUMPTIME", "RXM-DUMPTIME"),
					NewNode("NodeRXM_DUMPTRK", "RXM-DUMPTRK"),
					NewNode("NodeRXM_DUMPINSACC", "RXM-DUMPINSACC"),
					NewNode("NodeRXM_DUMPINSGYRO", "RXM-DUMPINSGYRO"),
					NewNode("NodeRXM_DUMPINSCOMPASS", "RXM-DUMPINSCOMPASS"),
					NewNode("NodeRXM_DUMPINSTEMP", "RXM-DUMPINSTEMP"),
					NewNode("NodeRXM_DUMPBPS", "RXM-DUMPBPS"),
					NewNode("NodeRXM_DUMPRAW", "RXM-DUMPRAW"),
					NewNode("NodeRXM_DUMPMEAS", "RXM-DUMPMEAS"),
					NewNode("NodeRXM_DUMPDATA", "RXM-DUMPDATA")),
				NewNode("NodeBOOT", "BOOT",
					NewNode("NodeBOOT_RFF", "BOOT-RFF"),
					NewNode("NodeBOOT_PLL", "BOOT-PLL"),
					NewNode("NodeBOOT_DIV", "BOOT-DIV"),
					NewNode("NodeBOOT_UART", "BOOT-UART"),
					NewNode("NodeBOOT_SREC", "BOOT-SREC"),
					NewNode("NodeBOOT_YMODEM", "BOOT-YMODEM"),
					NewNode("NodeBOOT_START", "BOOT-START"),
					NewNode("NodeBOOT_VALIFLASHID", "BOOT-VALIFLASHID"),
					NewNode("NodeBOOT_VALIFLASHERASE", "BOOT-VALIFLASHERASE"),
					NewNode("NodeBOOT_VALIFLASHWRITE", "BOOT-VALIFLASHWRITE"),
					NewNode("NodeBOOT_VALIFLASHREAD", "BOOT-VALIFLASHREAD"),
					NewNode("NodeBOOT_VALIRFACQ", "BOOT-VALIRFACQ"),
					NewNode("NodeBOOT_VALIRFSIN", "BOOT-VALIRFSIN"),
					NewNode("NodeBOOT_VALIGPIO", "BOOT-VALIGPIO")),
				NewNode("NodeBOOT2", "BOOT2",
					NewNode("NodeBOOT2_FIRMWARE", "BOOT2-FIRMWARE"),
					NewNode("NodeBOOT2_RFF", "BOOT2-RFF"),
					NewNode("NodeBOOT2_PLL", "BOOT2-PLL"),
					NewNode("NodeBOOT2_DIV", "BOOT2-DIV"),
					NewNode("NodeBOOT2_UART", "BOOT2-UART"),
					NewNode("NodeBOOT2_SREC", "BOOT2-SREC"),
					NewNode("NodeBOOT2_RUN", "BOOT2-RUN"),
					NewNode("NodeBOOT2_SPIFLSID", "BOOT2-SPIFLSID"),
					NewNode("NodeBOOT2_SPIFLSERASE", "BOOT2-SPIFLSERASE"),
					NewNode("NodeBOOT2_SPIFLSWR", "BOOT2-SPIFLSWR"),
					NewNode("NodeBOOT2_SPIFLSRD", "BOOT2-SPIFLSRD"),
					NewNode("NodeBOOT2_WRITE", "BOOT2-WRITE"),
					NewNode("NodeBOOT2_READ", "BOOT2-READ"),
					NewNode("NodeBOOT2_VALIGPIO", "BOOT2-VALIGPIO"),
					NewNode("NodeBOOT2_FLSOTPWRITE", "BOOT2-FLSOTPWRITE"),
					NewNode("NodeBOOT2_FLSOTPREAD", "BOOT2-FLSOTPREAD"),
					NewNode("NodeBOOT2_FLSOTPERASE", "BOOT2-FLSOTPERASE"),
					NewNode("NodeBOOT2_FLSOTPLOCK", "BOOT2-FLSOTPLOCK"),
					NewNode("NodeBOOT2_SIMPLERST", "BOOT2-SIMPLERST"),
					NewNode("NodeBOOT2_HOSTBASE", "BOOT2-HOSTBASE"),
					NewNode("NodeBOOT2_IFCAP", "BOOT2-IFCAP"),
					NewNode("NodeBOOT2_VALIRFACQ", "BOOT2-VALIRFACQ")),
				NewNode("NodeTEMP", "TEMP",
					NewNode("NodeTEMP_ADD", "TEMP-ADD"),
					NewNode("NodeTEMP_SWAPUART", "TEMP-SWAPUART"),
					NewNode("NodeTEMP_MAXIM", "TEMP-MAXIM"),
					NewNode("NodeTEMP_CLICMD", "TEMP-CLICMD"))
			};
			this.treeView.Nodes.AddRange(nodes);
			this.treeView.TabStop = false;
			this.treeView.AfterSelect += new TreeViewEventHandler(this.treeView_AfterSelect);
			resources.ApplyResources(this.splitContainerRight, "splitContainerRight");
			this.splitContainerRight.Name = "splitContainerRight";
			this.splitContainerRight.Panel2.Controls.Add(this.textBoxMessage);
			this.textBoxMessage.BackColor = Color.White;
			resources.ApplyResources(this.textBoxMessage, "textBoxMessage");
			this.textBoxMessage.Name = "textBoxMessage";
			this.textBoxMessage.ReadOnly = true;
			this.textBoxMessage.TabStop = false;
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
			ToolStripItem[] items = new ToolStripItem[]
			{
				this.toolStripButtonSend,
				this.toolStripButtonPoll,
				this.toolStripButtonLockMessageUpdate,
				this.toolStripComboBoxMode,
				this.toolStripProgressBarSend,
				this.toolStripButtonCancelSend,
				this.toolStripComboBoxDev
			};
			this.toolStrip1.Items.AddRange(items);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.RenderMode = ToolStripRenderMode.System;
			resources.ApplyResources(this.toolStripButtonSend, "toolStripButtonSend");
			this.toolStripButtonSend.Margin = new Padding(0, 1, 10, 2);
			this.toolStripButtonSend.Name = "toolStripButtonSend";
			this.toolStripButtonSend.Click += new EventHandler(this.toolStripButtonSend_Click);
			resources.ApplyResources(this.toolStripButtonPoll, "toolStripButtonPoll");
			this.toolStripButtonPoll.Margin = new Padding(0, 1, 10, 2);
			this.toolStripButtonPoll.Name = "toolStripButtonPoll";
			this.toolStripButtonPoll.Click += new EventHandler(this.toolStripButtonPoll_Click);
			this.toolStripButtonLockMessageUpdate.Alignment = ToolStripItemAlignment.Right;
			this.toolStripButtonLockMessageUpdate.CheckOnClick = true;
			resources.ApplyResources(this.toolStripButtonLockMessageUpdate, "toolStripButtonLockMessageUpdate");
			this.toolStripButtonLockMessageUpdate.Name = "toolStripButtonLockMessageUpdate";
			this.toolStripButtonLockMessageUpdate.CheckStateChanged += new EventHandler(this.toolStripButtonLockMessageUpdate_CheckStateChanged);
			object[] items2 = new object[]
			{
				resources.GetString("toolStripComboBoxMode.Items"),
				resources.GetString("toolStripComboBoxMode.Items1")
			};
			this.toolStripComboBoxMode.Items.AddRange(items2);
			this.toolStripComboBoxMode.Name = "toolStripComboBoxMode";
			resources.ApplyResources(this.toolStripComboBoxMode, "toolStripComboBoxMode");
			this.toolStripComboBoxMode.SelectedIndexChanged += new EventHandler(this.toolStripComboBoxMode_SelectedIndexChanged);
			this.toolStripProgressBarSend.Name = "toolStripProgressBarSend";
			resources.ApplyResources(this.toolStripProgressBarSend, "toolStripProgressBarSend");
			this.toolStripButtonCancelSend.DisplayStyle = ToolStripItemDisplayStyle.Text;
			resources.ApplyResources(this.toolStripButtonCancelSend, "toolStripButtonCancelSend");
			this.toolStripButtonCancelSend.Name = "toolStripButtonCancelSend";
			this.toolStripButtonCancelSend.Click += new EventHandler(this.toolStripButtonCancelSend_Click);
			this.toolStripComboBoxDev.DropDownStyle = ComboBoxStyle.DropDownList;
			this.toolStripComboBoxDev.Name = "toolStripComboBoxDev";
			resources.ApplyResources(this.toolStripComboBoxDev, "toolStripComboBoxDev");
			this.timer.Enabled = true;
			this.timer.Interval = 1000;
			this.timer.Tick += new EventHandler(this.timer_Tick);
			resources.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this.splitContainer);
			base.Controls.Add(this.toolStrip1);
			base.Name = "Messages";
			this.ShowIcon = false;
			base.FormClosing += new FormClosingEventHandler(this.Messages_FormClosing);
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			((ISupportInitialize)this.splitContainer).EndInit();
			this.splitContainer.ResumeLayout(false);
			this.splitContainerRight.Panel2.ResumeLayout(false);
			this.splitContainerRight.Panel2.PerformLayout();
			((ISupportInitialize)this.splitContainerRight).EndInit();
			this.splitContainerRight.ResumeLayout(false);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
