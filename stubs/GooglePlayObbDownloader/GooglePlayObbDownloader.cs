// Stand-in for the Google Play expansion-file (OBB) downloader plugin. Its licence server always refuses,
// so a missing expansion file is never downloaded; one the store put on the device is found.
using System.IO;
using UnityEngine;

public enum OBBDownloadState
{
    STATE_IDLE,
    STATE_CONNECTING,
    STATE_COMPLETED,
    STATE_PAUSED_NEED_WIFI,
    STATE_PAUSED_WIFI_DISABLED,
    STATE_PAUSED_WIFI_DISABLED_NEED_CELLULAR_PERMISSION,
    STATE_PAUSED_NEED_CELLULAR_PERMISSION,
    STATE_FAILED_UNLICENSED,
}

public static class OBBDownloadStateExtensions
{
    public static string GetOBBDownloadStateStr(this OBBDownloadState state)
    {
        switch (state)
        {
            case OBBDownloadState.STATE_IDLE: return "Waiting";
            case OBBDownloadState.STATE_CONNECTING: return "Connecting to the download server";
            case OBBDownloadState.STATE_COMPLETED: return "Download finished";
            case OBBDownloadState.STATE_FAILED_UNLICENSED: return "Download refused: the licence check failed";
            default: return "Download paused: waiting for a network";
        }
    }
}

public class DownloadProgressInfo
{
    public long OverallTotal;
    public long OverallProgress;
}

public interface IGooglePlayObbDownloader
{
    string PublicKey { get; set; }
    string GetMainOBBPath();
    void FetchOBB();
    DownloadProgressInfo GetDownloadProgressInfo();
    OBBDownloadState GetDownloadState();
    bool GetIsFinish();
    void OnResumeDownload(bool resume);
}

public static class GooglePlayObbDownloadManager
{
    public static IGooglePlayObbDownloader GetGooglePlayObbDownloader()
    {
        return new Downloader();
    }

    private sealed class Downloader : IGooglePlayObbDownloader
    {
        private OBBDownloadState m_State = OBBDownloadState.STATE_IDLE;

        public string PublicKey { get; set; }

        /// <summary>The path of the main expansion file when it is on the device, else null.</summary>
        public string GetMainOBBPath()
        {
            return File.Exists(DeviceSettings.MainExpansionFile) ? DeviceSettings.MainExpansionFile : null;
        }

        /// <summary>Asks the licence server for the download; it always refuses.</summary>
        public void FetchOBB()
        {
            m_State = OBBDownloadState.STATE_CONNECTING;
            Host.Post(() => m_State = OBBDownloadState.STATE_FAILED_UNLICENSED);
        }

        public DownloadProgressInfo GetDownloadProgressInfo() => new DownloadProgressInfo();

        public OBBDownloadState GetDownloadState() => m_State;

        public bool GetIsFinish() => m_State == OBBDownloadState.STATE_COMPLETED;

        public void OnResumeDownload(bool resume)
        {
        }
    }
}
