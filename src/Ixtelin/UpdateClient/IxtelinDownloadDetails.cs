using System;
using System.Threading;

namespace Ixtelin.UpdateClient
{
    /// <summary>
    /// This class stores the details regarding a download (Cancelled/Completed/Error status
    /// and download path).
    /// </summary>
    internal sealed class IxtelinDownloadDetails
    {
        #region Private Members

        // Event that is set when the download is considered complete
        // (occurs when either transfer is completed, cancelled or fails to complete
        // due to an error).
        private AutoResetEvent m_dlCompletedEvent;

        // Boolean that stores whether the download has been cancelled.
        private bool m_blDownloadCancelled;

        // Object that stores error details if the download is considered stopped
        // due to an error.
        private Exception m_downloadError;

        // Stores the path of the downloaded file.
        private string m_dlPath;

        #endregion

        #region Public Accessors

        /// <summary>
        /// Event that is set when the download is considered complete
        /// (occurs when either transfer is completed, cancelled or fails to complete
        /// due to an error).
        /// </summary>
        public AutoResetEvent CompletedEvent
        {
            // Being an AutoResetEvent, one Set releases a single waiting thread and then resets,
            // so only one waiter sees each completion.
            get
            {
                return m_dlCompletedEvent;
            }
            // The constructor may store null here, so code that sets or waits on this event must
            // check for null first. Assigning a new event does not dispose the old one; the caller
            // that created it still owns it.
            set
            {
                m_dlCompletedEvent = value;
            }
        }

        /// <summary>
        /// Boolean that stores whether the download has been cancelled.
        /// </summary>
        public bool Cancelled
        {
            get
            {
                return m_blDownloadCancelled;
            }
            // This is a plain field with no locking, so values written on the download thread
            // should be written before the completed event is set.
            set
            {
                m_blDownloadCancelled = value;
            }
        }

        /// <summary>
        /// Object that stores error details if the download is considered stopped
        /// due to an error.
        /// </summary>
        public Exception Error
        {
            get
            {
                return m_downloadError;
            }
            // Null means no error was recorded, which is also the value right after construction.
            set
            {
                m_downloadError = value;
            }
        }

        /// <summary>
        /// Location of the downloaded file.
        /// </summary>
        public string DownloadPath
        {
            get
            {
                return this.m_dlPath;
            }
            // The constructor starts this as an empty string, but this setter also accepts null.
            set
            {
                this.m_dlPath = value;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Class constructor that takes in an auto reset event to be set when it completes.
        /// </summary>
        /// <param name="_dlCompletedEvent">Auto reset event to be set when download completes.</param>
        public IxtelinDownloadDetails(AutoResetEvent _dlCompletedEvent = null)
        {
            // Pass in the download completed event.
            // This event will be used externally to determine if this task is complete.
            CompletedEvent = _dlCompletedEvent;

            // Set the cancelation status to false by default.
            Cancelled = false;

            // Default this to null.
            Error = null;

            // Default to empty string.
            DownloadPath = string.Empty;
        }
        #endregion

    }
}
