/*
 * Asks the board for its version and fills a BoardInfo from the reply. Each incoming line is split
 * at its first colon into a key and space-separated words. The five known keys each fill their
 * fields and set a flag, and the task is finished once all five flags are set. Flags and values
 * are never cleared, so lines from an earlier answer still count after Retry sends the command
 * again.
 */
using System;
using System.Globalization;

namespace Logic
{
    /// <summary>
    /// Holds the parsed reply. TaskVersion creates it on the first line with a known key and hands
    /// it out through GetBoardInfo.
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
        /// <summary>
        /// Counts the resends left. Starting from 2, the command goes out at most three times: once
        /// from Start and twice from Retry.
        /// </summary>
        private int tryCounter;

        bool GotRF = false;
        bool GotCPU = false;
        bool GotAcqC = false;
        bool GotTrpC = false;
        bool GotDeb = false;

        private BoardInfo myInfo;

        /// <summary>
        /// Asks with "ver"; the board answers with the lines "RF: name MHz", "CPU: MHz",
        /// "Acq channels: n", "Trk channels: n" and "Build: yyyy-MM-dd HH:mm:ss". It asks again
        /// (tryCounter times) while a line is missing.
        /// </summary>
        public TaskVersion(DevConfigs.ReceiverBrand brand)
        {
            MsgBrand = brand;
            tryCounter = 2;
            Command = "ver\r";
        }

        public override void Start()
        {
            Send(Command);
        }

        public override bool Retry()
        {
            if (tryCounter <= 0)
                return false;
            tryCounter--;
            return Send(Command);
        }

        public override void LineReceived(string line)
        {
            // Only the first colon splits the line, so the colons inside the Build time stay in
            // the value.
            int colon = line.IndexOf(':');
            if (colon < 0)
                return;
            string key = line.Substring(0, colon);
            string[] words = line.Substring(colon + 1).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            CultureInfo inv = CultureInfo.InvariantCulture;
            try
            {
                switch (key)
                {
                    case "RF":
                        Info.NameRF = words[0];
                        Info.FreqRF = double.Parse(words[1], inv);
                        GotRF = true;
                        break;
                    case "CPU":
                        Info.FreqCPU = double.Parse(words[0], inv);
                        GotCPU = true;
                        break;
                    case "Acq channels":
                        Info.AcqChanCount = int.Parse(words[0], inv);
                        GotAcqC = true;
                        break;
                    case "Trk channels":
                        Info.TrkChanCount = int.Parse(words[0], inv);
                        GotTrpC = true;
                        break;
                    case "Build":
                        // The split separated the date and the time at their space, so the first
                        // two words are joined again before parsing.
                        Info.BuildTime = DateTime.ParseExact(words[0] + " " + words[1], "yyyy-MM-dd HH:mm:ss", inv);
                        GotDeb = true;
                        break;
                }
            }
            catch (Exception)
            {
                // A garbled line leaves its flag unset, so the board is asked again.
            }
            // This is checked again after every line that has a colon, whether or not that line
            // was parsed.
            m_finished = GotRF && GotCPU && GotAcqC && GotTrpC && GotDeb;
        }

        private BoardInfo Info
        {
            get
            {
                if (myInfo == null)
                    myInfo = new BoardInfo();
                return myInfo;
            }
        }

        private void Init()
        {
        }

        public BoardInfo GetBoardInfo()
        {
            // Stays null until a known key has been handled, and fields whose lines have not
            // arrived yet keep their default values.
            return myInfo;
        }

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
