/*
 * Three constructors choose what to sync: position only, time only, or both. Each passes the
 * receiver brand and values to InitPos, InitTime or Init. The class also declares fields for a
 * brand and a sync data packet.
 */
using System;
using System.IO.Ports;

public partial class TaskSyncData : BoardTask
{
    public TaskSyncData(DevConfigs.ReceiverBrand brand, double Latitude, double Longitude, double Height, uint PosAcc_cm)
    {
        InitPos(brand, Latitude, Longitude, Height, PosAcc_cm);
    }

	public TaskSyncData(DevConfigs.ReceiverBrand brand, DateTime Time, double TimeAcc_ms)
	{
        InitTime(brand, Time, TimeAcc_ms);
	}

    public TaskSyncData(DevConfigs.ReceiverBrand brand, DateTime Time, double Latitude, double Longitude, double Height, uint PosAcc_cm, double TimeAcc_ms)
    {
        Init(brand, Time, Latitude, Longitude, Height, PosAcc_cm, TimeAcc_ms);
    }

    private DevConfigs.ReceiverBrand mybrand;
    private byte[] syncDataPacket;
}
