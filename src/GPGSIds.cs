/// <summary>
/// Holds one leaderboard identifier string as a compile-time constant.
/// </summary>
public static class GPGSIds
{
    public const string leaderboard_train_crash_test_simulator = "LEADERBOARD_ID_PLACEHOLDER";
}
