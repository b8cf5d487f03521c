/*
 * Defines the stop task. Its constructor only sets the command text, which ends with a carriage
 * return.
 */
namespace Logic
{
    class TaskStop : BoardTask
    {
        /// <summary>Stops the board's output until the next start or reset.</summary>
        public TaskStop()
        {
            this.Command = "task stop\r";
        }

        private void Init()
        {
        }

        /// <summary>
        /// With true, Init runs first, and the finally still calls base.Dispose(true) if Init
        /// throws.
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
