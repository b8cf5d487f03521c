namespace Logic
{
    class TaskStop : BoardTask
    {

        private void Init()
        {
        }

        /// <summary>
        /// Init runs first, and the finally block still disposes the base if Init throws.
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
