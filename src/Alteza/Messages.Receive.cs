using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace Alteza
{
	/// <summary>
	/// The Messages window's receive path and the text form of its packets.
	/// </summary>
	public partial class Messages
	{
		/// <summary>NAKs in a row that a queued packet is sent again for before the upload stops.</summary>
		private const int MaxResends = 3;

		private int resendCount;

		/// <summary>
		/// A packet of the chosen device: its node turns green and takes the receive time; the
		/// node's panel, when shown, gets the payload (held in lockedBuf while Lock is on) and
		/// the packet's bytes are shown. A queued upload advances on the ACK it waits for (on
		/// the reply itself for MultiPoll), sends the packet again on a NAK, and stops after
		/// MaxResends NAKs in a row.
		/// </summary>
		public unsafe virtual void UpdateBinaryMsg(string name, byte* buf, FUR_DATA* info)
		{
			if (name != this.toolStripComboBoxDev.Text)
			{
				return;
			}
			FUR_CMD_NAME type = (FUR_CMD_NAME)info->PacketID;
			byte* payload = buf + info->Offset;
			uint payloadLen = (uint)info->PayloadLength;
			byte* packet = payload - FurPacket.HeaderLength;
			foreach (Messages.CmdMapping mapping in Messages.CmdMappingTable)
			{
				if (!mapping.ReceivePackets || type < mapping.FurLibTypeStart || type > mapping.FurLibTypeEnd || mapping.PanelIdx == uint.MaxValue)
				{
					continue;
				}
				int idx = (int)mapping.PanelIdx;
				Monitor.Enter(this.packetReceivedIdx);
				if (!this.packetReceivedIdx.Contains(idx))
				{
					this.packetReceivedIdx.Add(idx);
				}
				Monitor.Exit(this.packetReceivedIdx);
				this.Nodes[idx].LastReceivedMessageTicks = Environment.TickCount;
				Panel_Binary_Message panel = this.Nodes[idx].Panel;
				if (idx == this.CurSelectedIndex && panel != null)
				{
					if (this.LockMessageUpdate)
					{
						if (this.lockedBuf != null)
						{
							Module1.rg((void*)this.lockedBuf);
						}
						this.lockedBuf = (byte*)Marshal.AllocHGlobal((int)Math.Max(payloadLen, 1u));
						for (uint i = 0; i < payloadLen; i++)
						{
							this.lockedBuf[i] = payload[i];
						}
						this.lockedBufLen = payloadLen;
						this.lockedPacketType = type;
						this.LockedBufTickCount = Environment.TickCount;
					}
					else
					{
						panel.PacketReceived(type, payload, payloadLen);
						panel.UpdatePayloadLen((int)payloadLen);
						this.ResetTimer();
					}
					// While locked this only stores the packet's text; Unlock shows it.
					byte[] bytes = new byte[info->PacketLength];
					Marshal.Copy((IntPtr)packet, bytes, 0, bytes.Length);
					this.ShowHex(bytes, false);
				}
				break;
			}
			if (this.sendingPackets == null || name != this.sendPacketPortName || this.ClsMsgIDToWait == null)
			{
				return;
			}
			if (this.PacketWaitPolled)
			{
				if (packet[2] == this.ClsMsgIDToWait[0] && packet[3] == this.ClsMsgIDToWait[1])
				{
					this.SendNextPacket();
				}
			}
			else if ((type == FUR_CMD_NAME.ACK_ACK || type == FUR_CMD_NAME.ACK_NAK) && payloadLen >= 2 && payload[0] == this.ClsMsgIDToWait[0] && payload[1] == this.ClsMsgIDToWait[1])
			{
				if (type == FUR_CMD_NAME.ACK_ACK)
				{
					this.resendCount = 0;
					this.SendNextPacket();
				}
				else if (++this.resendCount <= MaxResends)
				{
					this.ResendPacket();
				}
				else
				{
					this.resendCount = 0;
					this.TerminateSendPacket();
					this.raise_ConfigPortEvent(this.sendPacketPortName, 115200u);
					MessageBox.Show(this, this.StrPacketFailedErr, this.StrError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}

		/// <summary>The "$PHD" sentence of a packet; empty for no packet.</summary>
		private string TranstoStr(byte[] packet, bool dir)
		{
			return FurPacket.ToSentence(packet);
		}

		/// <summary>The packet of a "$PHD" sentence; null when the sentence is not valid.</summary>
		private byte[] TranstoArray(string text, bool dir)
		{
			return FurPacket.FromSentence(text);
		}
	}
}
