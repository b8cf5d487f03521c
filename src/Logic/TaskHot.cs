/*
 * Defines the hot-start task. It sends a restart and a wait for a fix in one command line, and it
 * counts as finished once the board answers that wait.
 */
namespace Logic
{
    class TaskHot : BoardTask
    {
        public TaskHot(uint timeoutSec)
        {
            // This flag stays true only if a step below throws, and then the finally disposes the
            // base part of the half-built object.
            bool needDispose = true;
            try
            {
                // For timeoutSec 30, the command is "task hotx; wfix 30\r" and m_timeout is (30 +
                // 5) * 1000 = 35000.
                this.Command = "task hotx; wfix " + timeoutSec + "\r";
                this.m_finished = false;
                this.m_timeout = (int)(timeoutSec + 5) * 1000;
                needDispose = false;
            }
            finally
            {
                if (needDispose)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>Done when the board answers the wait for a fix ("wfix: ...").</summary>
        public override void Start()
        {
            Send(Command);
        }

        public override void LineReceived(string line)
        {
            if (line.StartsWith("wfix:"))
                m_finished = true;
        }

        private void Init()
        {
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
