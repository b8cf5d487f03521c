using System;
using Alteza;

/// <summary>
/// Asks the board for its GPS ephemerides (an AID_PEPH_GPS poll: no payload for all satellites,
/// the satellite's id for one) and hands each reply to the parser. The board answers a poll of
/// all with one reply per satellite 1..32; the task is done when all have come.
/// </summary>
public class TaskBoardNavi : BoardTask
{
	private readonly BoardNaviParser parser;
	private readonly sbyte svid;
	private int replies;

	public TaskBoardNavi(BoardNaviParser parser, DevConfigs.ReceiverBrand brand)
		: this(parser, brand, 0)
	{
	}

	public TaskBoardNavi(BoardNaviParser parser, DevConfigs.ReceiverBrand brand, sbyte svid)
	{
		this.parser = parser;
		this.svid = svid;
	}

	public override void Start()
	{
		Send(FurPacket.Build(FUR_CMD_NAME.AID_PEPH_GPS, svid == 0 ? new byte[0] : new byte[] { (byte)svid }));
	}

	public override unsafe void PacketReceived(FUR_CMD_NAME type, byte* payload, uint payloadLen)
	{
		if (type == FUR_CMD_NAME.ACK_NAK && payloadLen >= 2 && payload[0] == FurPacket.ClassOf(FUR_CMD_NAME.AID_PEPH_GPS)
			&& payload[1] == FurPacket.IdOf(FUR_CMD_NAME.AID_PEPH_GPS))
			m_finished = true;
		if (type != FUR_CMD_NAME.AID_PEPH_GPS || payloadLen < 2 || (svid != 0 && payload[1] != svid))
			return;
		parser.Parse(payload, payloadLen);
		replies++;
		m_finished = replies >= (svid == 0 ? NaviRecord.Count : 1);
	}
}
