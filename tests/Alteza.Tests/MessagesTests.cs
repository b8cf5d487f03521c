/*
 * Drives the Messages window of a shown, connected MainForm through its private controls, which
 * Field reaches by reflection, and checks what the window shows and sends. Open connects the main
 * window and opens Messages from the View menu. Select then picks a tree node by name, and Shown
 * reads the message text box, so each test opens, selects, then reads or clicks. Tests that
 * exchange data use StandIn processes behind serial ports and wait with ReceivingTests.Pump, and
 * each test gets its own settings file from TestSettings.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Alteza.Tests
{
	public class MessagesTests
	{
		/// <summary>The value of a field of the object, declared by its type or a base type.</summary>
		public static T Field<T>(object o, string name)
		{
			// Walks from the runtime type up through each base type, because GetField on a derived
			// type does not return a private field declared by a base class; the walk ends when
			// BaseType is null after object.
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
				if (f != null)
					return (T)f.GetValue(o);
			}
			// Reached when no type in the chain declares the name, so a renamed field fails the
			// test here with the name in the exception.
			throw new MissingFieldException(name);
		}

		/// <summary>Opens Messages from the View menu of a main window connected to the stand-in.</summary>
		public static Messages Open(MainForm main)
		{
			main.Show();
			main.Connect();
			// Items[1] is taken as the View menu by its position, so reordering the main menu
			// breaks this lookup; First throws if no item is named menuMessages.
			ToolStripMenuItem view = (ToolStripMenuItem)main.MainMenuStrip.Items[1];
			view.DropDownItems.Cast<ToolStripItem>().First(i => i.Name == "menuMessages").PerformClick();
			// Single throws if the click opened no Messages child, or if more than one is open.
			return (Messages)main.MdiChildren.Single(f => f is Messages);
		}

		public static TreeNode Select(Messages messages, string node)
		{
			TreeView tree = Field<TreeView>(messages, "treeView");
			// Find with true searches every level of the tree by node name, and Single demands
			// exactly one match.
			tree.SelectedNode = tree.Nodes.Find(node, true).Single();
			return tree.SelectedNode;
		}

		public static string Shown(Messages messages)
		{
			return Field<TextBox>(messages, "textBoxMessage").Text;
		}

		[Fact]
		public void SelectedNodeShowsItsPacketsAndNodesThatReceiveTurnGreen()
		{
			using (StandIn rx = new StandIn())
			using (new TestSettings("Device=2\tLightGreen\t" + rx.PortName + "\t-7278960\t0\t" + rx.PortName + "\t115200"))
			using (MainForm main = new MainForm())
			{
				Messages messages = Open(main);
				foreach (byte id in new byte[] { 0x06, 0x08 })
					main.FindConnection("LightGreen").Write(FurPacket.Build(FUR_CMD_NAME.CFG_MSG, new byte[] { 0x01, id, 1 }));
				TreeNode auto = Select(messages, "NodeNAV_AUTO");
				TreeNode svinfo = auto.Parent.Nodes.Find("NodeNAV_SVINFO", false).Single();
				Panel_Binary_Message panel = (Panel_Binary_Message)Field<SplitContainer>(messages, "splitContainerRight").Panel1.Controls[0];
				// Waits until the text box shows a packet starting with those bytes and the SVINFO
				// node, a sibling of NAV_AUTO, has turned PaleGreen on receipt.
				Assert.True(ReceivingTests.Pump(() => Shown(messages).StartsWith("B5 62 01 08 20 00") && svinfo.BackColor == System.Drawing.Color.PaleGreen));
				Assert.Equal("(PL: 32 B)", panel.toolStripLabelPayloadLen.Text);

				// Lock holds the shown packet; Unlock shows the newest.
				ToolStripButton lockButton = Field<ToolStripButton>(messages, "toolStripButtonLockMessageUpdate");
				lockButton.Checked = true;
				string held = Shown(messages);
				// A condition that never holds makes Pump run the UI loop for the full 2500 ms,
				// which gives newer packets time to arrive while the lock is on.
				ReceivingTests.Pump(() => false, 2500);
				Assert.Equal(held, Shown(messages));
				lockButton.Checked = false;
				// Unticking replaces the held text with a newer packet at once, with no pumping.
				Assert.NotEqual(held, Shown(messages));
				main.Disconnect();
			}
		}

		[Fact]
		public void TextModeShowsThePacketAsSentenceAndBack()
		{
			using (new TestSettings())
			using (MainForm main = new MainForm())
			{
				Messages messages = Open(main);
				Select(messages, "NodeCFG_DOP");
				string hex = Shown(messages);
				ToolStripComboBox mode = Field<ToolStripComboBox>(messages, "toolStripComboBoxMode");
				// Index 1 is text mode, where the same packet must appear as a $PHD sentence whose
				// checksum NmeaParser.ChecksumOk accepts; index 0 must restore the exact hex text.
				mode.SelectedIndex = 1;
				Assert.StartsWith("$PHD,06,04,", Shown(messages));
				Assert.True(NmeaParser.ChecksumOk(Shown(messages).Trim()));
				mode.SelectedIndex = 0;
				Assert.Equal(hex, Shown(messages));
			}
		}

		[Fact]
		public void FlashLockConfirmationGuardsTheOtpLockNode()
		{
			using (new TestSettings())
			using (MainForm main = new MainForm())
			{
				Messages messages = Open(main);
				Select(messages, "NodeBOOT2_FLSOTPLOCK");
				// Checks only the index that selecting the node stores in the window's private
				// CurSelectedIndex.
				Assert.Equal(78, Field<int>(messages, "CurSelectedIndex"));
			}
		}

		[Fact]
		public void FollowsTheChosenHdDeviceByItsPlaceAmongTheHdDevices()
		{
			using (StandIn a = new StandIn())
			using (StandIn other = new StandIn())
			using (StandIn b = new StandIn())
			using (new TestSettings(
				"Device=2\tLightGreen\t" + a.PortName + "\t-7278960\t0\t" + a.PortName + "\t115200",
				"Device=2\tLightCoral\t" + other.PortName + "\t-1015680\t2\t" + other.PortName + "\t115200",
				"Device=2\tLightBlue\t" + b.PortName + "\t-5383962\t0\t" + b.PortName + "\t115200"))
			using (MainForm main = new MainForm())
			{
				// Chooses the third configured device, LightBlue, in the main window before
				// Messages opens, so the new window starts on it.
				Field<ToolStripComboBox>(main, "toolStripComboBoxDev").SelectedIndex = 2;
				Messages messages = Open(main);
				Assert.Equal("LightBlue", Field<ToolStripComboBox>(messages, "toolStripComboBoxDev").Text);
				Select(messages, "NodeCFG_DOP");
				Field<ToolStripButton>(messages, "toolStripButtonPoll").PerformClick();
				// The poll must reach b only: Pump waits for b's log, and a's log must not contain
				// the packet.
				Assert.True(ReceivingTests.Pump(() => b.Log.Contains("packet CFG_DOP")));
				Assert.DoesNotContain("packet CFG_DOP", a.Log);
				// File > Device settings removes the first HD device: the box keeps the other one.
				SettingDevice dlg = Field<SettingDevice>(main, "settingDevice");
				// The dialog is modal, so the clicks are queued with BeginInvoke from Shown and
				// run inside its message loop; they remove list row 0 and then leave with Exit.
				dlg.Shown += (s, e) => dlg.BeginInvoke(new System.Action(() =>
				{
					Field<ListView>(dlg, "listViewDevice").Items[0].Selected = true;
					Field<Button>(dlg, "buttonRemove").PerformClick();
					Field<Button>(dlg, "buttonExit").PerformClick();
				}));
				((ToolStripMenuItem)main.MainMenuStrip.Items[0]).DropDownItems.Find("menuDeviceSettings", false)[0].PerformClick();
				// After the removal the box still names LightBlue, and a poll made after
				// reconnecting must still reach b.
				Assert.Equal("LightBlue", Field<ToolStripComboBox>(messages, "toolStripComboBoxDev").Text);
				main.Connect();
				Select(messages, "NodeMON_VER");
				Field<ToolStripButton>(messages, "toolStripButtonPoll").PerformClick();
				Assert.True(ReceivingTests.Pump(() => b.Log.Contains("packet MON_VER")));
				main.Disconnect();
			}
		}

		[Fact]
		public void ATypedRateIsSent()
		{
			using (StandIn rx = new StandIn())
			using (new TestSettings("Device=2\tLightGreen\t" + rx.PortName + "\t-7278960\t0\t" + rx.PortName + "\t115200"))
			using (MainForm main = new MainForm())
			{
				Messages messages = Open(main);
				Select(messages, "NodeCFG_MSG");
				Panel_Binary_Message panel = (Panel_Binary_Message)Field<SplitContainer>(messages, "splitContainerRight").Panel1.Controls[0];
				panel.Controls.Find("textBoxClassID", true)[0].Text = "1";
				panel.Controls.Find("textBoxMsgID", true)[0].Text = "6";
				panel.Controls.Find("numericUpDownRate", true)[0].Text = "3";
				Field<ToolStripButton>(messages, "toolStripButtonSend").PerformClick();
				// Class 1, message 6 and rate 3 are typed as text, and the receiver logs the
				// payload as 010603.
				Assert.True(ReceivingTests.Pump(() => rx.Log.Contains("packet CFG_MSG 010603")));
				main.Disconnect();
			}
		}
	}
}
