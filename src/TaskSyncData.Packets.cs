using System;
using System.IO;
using Alteza;

/// <summary>
/// The aiding messages: AID_TIME carries UTC (year u16, month, day, hour, minute, second u8,
/// millisecond u16) and its accuracy (u32, microseconds); AID_POS carries latitude and longitude
/// (i32, degrees x 1e7), height above the ellipsoid (i32, mm) and its accuracy (u32, cm);
/// AID_POSTIME the time part followed by the position part. The task is done when the board
/// acknowledges the message.
/// </summary>
public partial class TaskSyncData
{
	private void InitPos(DevConfigs.ReceiverBrand brand, double Latitude, double Longitude, double Height, uint PosAcc_cm)
	{
		mybrand = brand;
		syncDataPacket = Build(FUR_CMD_NAME.AID_POS, null, 0, Latitude, Longitude, Height, PosAcc_cm);
	}

	private void InitTime(DevConfigs.ReceiverBrand brand, DateTime Time, double TimeAcc_ms)
	{
		mybrand = brand;
		syncDataPacket = Build(FUR_CMD_NAME.AID_TIME, Time, TimeAcc_ms, 0, 0, 0, 0);
	}

	private void Init(DevConfigs.ReceiverBrand brand, DateTime Time, double Latitude, double Longitude, double Height, uint PosAcc_cm, double TimeAcc_ms)
	{
		mybrand = brand;
		syncDataPacket = Build(FUR_CMD_NAME.AID_POSTIME, Time, TimeAcc_ms, Latitude, Longitude, Height, PosAcc_cm);
	}

	private static byte[] Build(FUR_CMD_NAME cmd, DateTime? time, double timeAcc_ms, double lat, double lon, double height, uint posAcc_cm)
	{
		MemoryStream payload = new MemoryStream();
		BinaryWriter w = new BinaryWriter(payload);
		if (time.HasValue)
		{
			DateTime t = time.Value;
			w.Write((ushort)t.Year);
			w.Write((byte)t.Month);
			w.Write((byte)t.Day);
			w.Write((byte)t.Hour);
			w.Write((byte)t.Minute);
			w.Write((byte)t.Second);
			w.Write((ushort)t.Millisecond);
			w.Write((uint)Math.Round(timeAcc_ms * 1000));
		}
		if (cmd != FUR_CMD_NAME.AID_TIME)
		{
			w.Write((int)Math.Round(lat * 1e7));
			w.Write((int)Math.Round(lon * 1e7));
			w.Write((int)Math.Round(height * 1000));
			w.Write(posAcc_cm);
		}
		return FurPacket.Build(cmd, payload.ToArray());
	}

	public override void Start()
	{
		Send(syncDataPacket);
	}

	public override unsafe void PacketReceived(FUR_CMD_NAME type, byte* payload, uint payloadLen)
	{
		if ((type == FUR_CMD_NAME.ACK_ACK || type == FUR_CMD_NAME.ACK_NAK) && payloadLen >= 2
			&& payload[0] == syncDataPacket[2] && payload[1] == syncDataPacket[3])
			m_finished = true;
	}
}
