/*
 * Internal client hooks that build the platform configuration and a token client, fetch player
 * stats through a callback, and set popup gravity; the last two act on a native API client
 * pointer.
 */
namespace GooglePlayGames
{
    using GooglePlayGames.Native;
    using GooglePlayGames.Native.PInvoke;

    /// <summary>
    /// Progress is a double, and the callback receives a bool.
    /// </summary>
    internal delegate void ReportProgress(string id, double progress, System.Action<bool> callback);

    internal interface IClientImpl
    {
        PlatformConfiguration CreatePlatformConfiguration(
            GooglePlayGames.BasicApi.PlayGamesClientConfiguration clientConfig);

        TokenClient CreateTokenClient(bool reset);

        void GetPlayerStats(
            System.IntPtr apiClientPtr,
            System.Action<GooglePlayGames.BasicApi.CommonStatusCodes, GooglePlayGames.BasicApi.PlayerStats> callback);

        void SetGravityForPopups(System.IntPtr apiClient, GooglePlayGames.BasicApi.Gravity gravity);
    }
}
