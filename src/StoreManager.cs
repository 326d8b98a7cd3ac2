/*
 * Keeps the player's coins and medkits in PlayerPrefs under "TotalCoins" and "mediKitPack" and
 * defines the medkit packs. The first instance persists across scenes and registers with
 * GameController. Every method reads and writes PlayerPrefs directly, so any instance sees the
 * same values.
 */
using UnityEngine;


public class StoreManager : MonoBehaviour
{

    
    
    /// <summary>
    /// Index i of both arrays forms one pack: 1 kit for 300 coins, 3 for 500, 5 for 800.
    /// </summary>
    public int[] mediKitItemPrice = new int[] { 300, 500, 800 };
    public int[] mediKitItemCount = new int[] { 1, 3, 5 };


    static bool isCreated = false;
    void Awake()
    {
        // Runs before the duplicate check, so even a copy that is about to be destroyed seeds the
        // defaults.
        defaultCoins();
        if (!isCreated)
        {
            isCreated = true;
            DontDestroyOnLoad(this);
            Singleton<GameController>.Instance.ref_StoreManager = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    private void defaultCoins()
    {
        // Only the coin key is checked. On the first run coins start at 0 and one medkit is
        // granted.
        if (!PlayerPrefs.HasKey("TotalCoins"))
        {
            PlayerPrefs.SetInt("TotalCoins",0);
            PlayerPrefs.SetInt("mediKitPack", 1);
        }
    }

    public void GiveMediKit(int quantity)
    {
        int currentQuantity = PlayerPrefs.GetInt("mediKitPack");
        PlayerPrefs.SetInt("mediKitPack", currentQuantity + quantity);
    }

    public int GetMediKit()
    {
        return PlayerPrefs.GetInt("mediKitPack");
    }

    public int GetTotalCoins()
    {
        return PlayerPrefs.GetInt("TotalCoins",0);
    }

    public void addCoins(int quantity)
    {
        int CurrentCoins = PlayerPrefs.GetInt("TotalCoins");
        PlayerPrefs.SetInt("TotalCoins", CurrentCoins + quantity);
    }

    public void consumeCoins(int quantity)
    {
        int CurrentCoins = PlayerPrefs.GetInt("TotalCoins");
        // A negative stored value counts as 0 before subtracting, so a stored -20 minus 300 gives
        // -300; StoreController compares the price against the coins before calling this.
        if (CurrentCoins < 0)
        {
            CurrentCoins = 0;
        }
        PlayerPrefs.SetInt("TotalCoins", CurrentCoins - quantity);
    }

    public void consumeMediKit(int quantity)
    {
        int CurrentValue = PlayerPrefs.GetInt("mediKitPack");
        // Same clamp for medkits; ApplyGetMediKit only calls this after seeing a positive count.
        if (CurrentValue < 0)
        {
            CurrentValue = 0;
        }
        PlayerPrefs.SetInt("mediKitPack", CurrentValue - quantity);
    }

}
