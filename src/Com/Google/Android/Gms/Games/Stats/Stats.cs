/*
 * Declares the player statistics contracts. PlayerStats exposes per-player figures as getters.
 * Stats loads a pending result of Stats_LoadPlayerStatsResultObject through a GoogleApiClient.
 * Stats_LoadPlayerStatsResult pairs the stats with a status.
 */
namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats
    {
        float getAverageSessionLength();
        float getChurnProbability();
        int getDaysSinceLastPlayed();
        int getNumberOfPurchases();
        int getNumberOfSessions();
        float getSessionPercentile();
        float getSpendPercentile();
        float getSpendProbability();
        float getHighSpenderProbability();
        float getTotalSpendNext28Days();
    }

    public interface Stats
    {
        Com.Google.Android.Gms.Common.Api.PendingResult<Com.Google.Android.Gms.Games.Stats.Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
    }

    /// <summary>
    /// Because it extends Result, a caller reads the load status through getStatus alongside the
    /// stats.
    /// </summary>
    public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
    {
        Com.Google.Android.Gms.Games.Stats.PlayerStats getPlayerStats();
    }
}
