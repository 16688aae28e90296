namespace DRAVINEX
{
    internal sealed partial class IMQSComEvents_EventProvider
    {
        /// <summary>
        /// The cleanup that Dispose runs: under the same lock as the add and remove methods, every
        /// sink still in the list is unadvised, and the connection point and the list are dropped,
        /// so the next add starts again with Init.
        /// </summary>
        private void Finalize()
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint != null)
                {
                    foreach (IMQSComEvents_SinkHelper helper in this.m_aEventSinkHelpers)
                    {
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    }
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
    }
}
