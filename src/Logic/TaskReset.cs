/*
 * Defines the reset and sleep tasks. Each constructor only sets its command text, which ends with
 * a carriage return, and TaskReset also keeps the brand it was given.
 */
namespace Logic
{
    class TaskReset : BoardTask
    {
        DevConfigs.ReceiverBrand myBrand;

        public TaskReset(DevConfigs.ReceiverBrand brand)
        {
            this.myBrand = brand;
            this.Command = "task reset\r";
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

    class TaskSleep : BoardTask
    {
        /// <summary>Puts the board to sleep until the next start or reset.</summary>
        public TaskSleep()
        {
            this.Command = "task sleep\r";
        }

        private void Init()
        {
        }

        /// <summary>
        /// Follows the same order as TaskReset: Init runs, then base.Dispose(true) runs even if
        /// Init throws, and false goes straight to the base.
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
