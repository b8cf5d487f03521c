/*
 * Defines the warm-restart task. The constructor only sets the command text, which ends with a
 * carriage return.
 */
namespace Logic
{
    class TaskWarm : BoardTask
    {
        /// <summary>Restarts the board's fix keeping time, position and almanac.</summary>
        public TaskWarm(DevConfigs.ReceiverBrand brand)
        {
            this.Command = "task warmx\r";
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
