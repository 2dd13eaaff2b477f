namespace Ixtelin.UpdateClient
{
    /// <summary>
    /// Enumeration of possible responses to a download attempt.
    /// </summary>
    public enum DownloadResult
    {
        /// <summary>
        /// The download was successful.
        /// </summary>
        Success,
        /// <summary>
        /// An indication that there was a network error and that the maximum allowable number of retries was exceeded.
        /// </summary>
        Failed_NetworkError,
        /// <summary>
        /// An indication that the process to verify the CRC-32 value of the recieved file failed.
        /// </summary>
        Failed_CRC,
        /// <summary>
        /// An unexpected error has occured.
        /// </summary>
        Failed_Unknown,
        /// <summary>
        /// The download was canceled.
        /// </summary>
        Canceled,
        /// <summary>
        /// An unknown download status was returned.
        /// </summary>
        Unknown,
        /// <summary>
        /// Updater detect virus when downloading.
        /// </summary>
        Failed_AntiVirus,
    }

    /// <summary>
    /// Enumeration of possible installer group states.
    /// </summary>
    public enum InstallerGroupState
    {
        /// <summary>
        /// Values are stored implicitly from zero in declaration order, so inserting or reordering
        /// members changes the numbers of every later state.
        /// </summary>
        Idle = 0,
        UpdateListEmpty,
        UpdateListReady,
        DownloaderActive,
        DownloaderCompleted,
        DownloaderFailed,
        DownloaderCancelled,
        /// <summary>
        /// Sits between the download and install phases, so the group can stop after a finished
        /// download when items are not yet installable.
        /// </summary>
        InstallerItemsNotReady,
        InstallerActive,
        InstallerCompleted,
        InstallerFailed,
    }

    /// <summary>
    /// Enumeration of possible update item states.
    /// </summary>
    public enum InstallerItemState
    {
        /// <summary>
        /// Numbering is implicit and follows this order; any persisted or compared integer values
        /// depend on keeping new members at the end.
        /// </summary>
        Idle = 0,
        DownloaderReady,
        DownloaderActive,
        DownloaderCompleted,
        /// <summary>
        /// The item states split download failure into several causes, while the download result
        /// reports fewer kinds of failure.
        /// </summary>
        DownloaderFailExpired,
        DownloaderFailOther,
        DownloaderFailNetworkError,
        DownloaderFailIntegrityCheck,
        DownloaderFailChecksum,
        DownloaderFailAntiVirus,
        DownloaderCancelled,
        InstallerActive,
        InstallerCompleted,
        InstallerFailed,
    }

    /// <summary>
    /// Enumeration of possible responses to a attempt to check for updates.
    /// </summary>
    public enum UpdateResultStatus
    {
        /// <summary>
        /// The check is successful.
        /// </summary>
        Successful = 0,
        /// <summary>
        /// According to the returned data from the webservice, the Updater need not be updated.
        /// </summary>
        UpdateNotRequied = 1,
        /// <summary>
        /// The update manager could not be found.
        /// </summary>
        UpdateManagerNotFound = 2,
        /// <summary>
        /// An attempt to start the update manager has failed.
        /// </summary>
        CanNotLunchUpdateManager = 3,
        /// <summary>
        /// Other failures.
        /// </summary>
        UpdateFailedOther = 4,
        /// <summary>
        /// Each member has an explicit number, so callers may rely on the integer values and
        /// reusing a number would merge two outcomes.
        /// </summary>
        OfflineMode = 5,
        /// <summary>
        /// User is not logged in to Synapse
        /// </summary>
        NotLoggedIn = 6,
        /// <summary>
        /// Cannot rename the failure current.xml.
        /// </summary>
        UpdateFailedCurrentXmlError = 7,
    }
}
