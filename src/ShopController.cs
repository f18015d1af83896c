using UnityEngine;

public class ShopController : MonoBehaviour {
    public static ShopController Instance;

    void Awake() {
        Instance = this;
    }

    /// <summary>
    /// The player's currency is kept in PlayerPrefs, so it lasts between sessions.
    /// </summary>
    public void AddCurrency(int value) {
        PlayerPrefs.SetInt("Currency", PlayerPrefs.GetInt("Currency") + value);
    }
}
