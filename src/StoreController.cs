/*
 * Drives the medkit store panel. Awake fills the coin, medkit and pack labels from the shared
 * StoreManager and hides both pop-ups. MediKitClicked buys a pack when the saved coins cover its
 * price, then refreshes the labels. BackPressed hides the panel by deactivating its own
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreController : MonoBehaviour {

    public Text TotalCoins;
    
    public Text mediKitTotal;
    


    public Text[] mediKitPackCount;
    public Text[] mediKitPackPrice;

    public GameObject NotEnoughCoins;
    public GameObject rewardedVideoPanel;


    private void Awake()
    {
        // Awake runs only on the first activation, so reopening the panel does not run this again;
        // later updates come through UpdateUI and updateTotalCoinsText.
        SetInitialReference();
        NotEnoughCoins.SetActive(false);
        rewardedVideoPanel.SetActive(false);
    }

    public void updateTotalCoinsText()
    {
        TotalCoins.text = Singleton<GameController>.Instance.ref_StoreManager.GetTotalCoins().ToString();
    }

    public void updateTotalMediKitsText()
    {
        mediKitTotal.text = Singleton<GameController>.Instance.ref_StoreManager.GetMediKit().ToString();
    }

    public void BackPressed()
    {

        if (SoundManager.isSoundOn() && Singleton<GameController>.Instance.soundController != null)
        {
            Singleton<GameController>.Instance.soundController.PlayButtonClick();
        }

        Singleton<GameController>.Instance.ref_UnityAds.ShowAdmob_RandomCustomAd();
        this.gameObject.SetActive(false);
    }


    private void SetInitialReference()
    {
        updateTotalCoinsText();
        updateTotalMediKitsText();


        // The label arrays line up with the StoreManager arrays by index; with the default packs,
        // label 1 shows 3 kits for 500 coins.
        for (int i = 0; i < mediKitPackCount.Length; i++)
        {
            mediKitPackCount[i].text = Singleton<GameController>.Instance.ref_StoreManager.mediKitItemCount[i].ToString();
        }

        for (int i = 0; i < mediKitPackPrice.Length; i++)
        {
            mediKitPackPrice[i].text = Singleton<GameController>.Instance.ref_StoreManager.mediKitItemPrice[i].ToString();
        }


    }

    /// <summary>
    /// id is the pack index into the StoreManager arrays. For example, id 2 with 900 coins costs
    /// 800 and adds 5 kits, leaving 100, while 700 coins opens NotEnoughCoins instead.
    /// </summary>
    public void MediKitClicked(int id)
    {
        if (SoundManager.isSoundOn() && Singleton<GameController>.Instance.soundController != null)
        {
            Singleton<GameController>.Instance.soundController.PlayButtonClick();
        }

        int TotalCoins = Singleton<GameController>.Instance.ref_StoreManager.GetTotalCoins();
        int CoinPrice = Singleton<GameController>.Instance.ref_StoreManager.mediKitItemPrice[id];
        int CountOfItems = Singleton<GameController>.Instance.ref_StoreManager.mediKitItemCount[id];
        // The comparison is <=, so a balance exactly equal to the price is enough.
        if (CoinPrice <= TotalCoins)
        {
            Singleton<GameController>.Instance.ref_StoreManager.consumeCoins(CoinPrice);
            Singleton<GameController>.Instance.ref_StoreManager.GiveMediKit(CountOfItems);

        }
        else
        {
            notEnoughCoins();
        }

        // The labels refresh after either outcome.
        UpdateUI();
    }

    public void notEnoughCoins()
    {
        NotEnoughCoins.SetActive(true);
    }

    public void notEnoughCoinsExit()
    {
        if (SoundManager.isSoundOn() && Singleton<GameController>.Instance.soundController != null)
        {
            Singleton<GameController>.Instance.soundController.PlayButtonClick();
        }
        NotEnoughCoins.SetActive(false);
    }


    public void RewardVideoPanelExit()
    {
        if (SoundManager.isSoundOn() && Singleton<GameController>.Instance.soundController != null)
        {
            Singleton<GameController>.Instance.soundController.PlayButtonClick();
        }
        // Hides both pop-ups in one step.
        NotEnoughCoins.SetActive(false);
        rewardedVideoPanel.SetActive(false);
    }

    public void UpdateUI()
    {
        updateTotalCoinsText();
        updateTotalMediKitsText();
    }
    public void watchVideoClicked()
    {
        if (SoundManager.isSoundOn() && Singleton<GameController>.Instance.soundController != null)
        {
            Singleton<GameController>.Instance.soundController.PlayButtonClick();
        }

        Singleton<GameController>.Instance.ref_UnityAds.ShowRewardedAd();
        // Reads the coin total straight after the ad request returns.
        updateTotalCoinsText();
    }

}
