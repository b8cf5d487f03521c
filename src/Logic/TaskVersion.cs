using System;

namespace Logic
{
    /// <summary>
    /// Details reported by the board in reply to the version query; fields stay at their defaults
    /// until filled.
    /// </summary>
    public class BoardInfo
    {
        public string NameRF;
        public double FreqRF;
        public double FreqCPU;
        public int AcqChanCount;
        public int TrkChanCount;
        public DateTime BuildTime;
    }

    class TaskVersion : BoardTask
    {
        private DevConfigs.ReceiverBrand MsgBrand;
        private int tryCounter;

        bool GotRF = false;
        bool GotCPU = false;
        bool GotAcqC = false;
        bool GotTrpC = false;
        bool GotDeb = false;

        private BoardInfo myInfo;

        private void Init()
        {
        }

        /// <summary>
        /// Returns the collected details, or null while nothing has been assigned to myInfo.
        /// </summary>
        public BoardInfo GetBoardInfo()
        {
            return myInfo;
        }

        /// <summary>
        /// The disposing path runs Init before the base disposal, and the finally block makes sure
        /// the base is disposed even if Init throws.
        /// </summary>
        protected override void Dispose(bool b)
        {
            if (b)
            {
                try
                {
                    Init();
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
