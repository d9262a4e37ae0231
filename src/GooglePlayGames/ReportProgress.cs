/*
 * Delegate type that reports a progress value for an id and takes a boolean callback.
 */
namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress, System.Action<bool> callback);
}
