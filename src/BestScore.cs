using UnityEngine;

public class BestScore : MonoBehaviour {
    public static BestScore Instance;

    void Awake() {
        Instance = this;
    }

    /// <summary>
    /// Only a value above the saved best replaces it, and only that new best goes to the leaderboard.
    /// </summary>
    public void SaveRecords(int value) {
        if (value > PlayerPrefs.GetInt("BestScore")) {
            PlayerPrefs.SetInt("BestScore", value);
            Social.ReportScore(value, GPGSIds.leaderboard_train_crash_test_simulator, success => { });
        }
    }
}
