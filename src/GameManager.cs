/*
 * Runs one level's flow. It shows the chosen gun and sky, updates the coin and enemy counters, and
 * drains the magnet and power timers on the HUD. It also switches panels, ads and scenes on fail,
 * complete, pause and button presses. Other scripts reach it through Instance and watch
 * LevelFailPanel to clear themselves. Level, gun, time of day and enemy target come from MainMenu
 * statics, and progress is saved in the coins and level PlayerPrefs keys.
 */
using UnityEngine;
using UnityEngine.UI;


public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Instance is assigned in Start, not Awake, so it is unset until this object's Start has run.
    /// </summary>
    public static GameManager Instance;
    public GameObject MainPlayer;
    public GameObject TG;
    public GameObject DP;
    public GameObject HUD;
    public GameObject LevelFailPanel;
    public GameObject LevelCompletePanel;
    public GameObject PausePanel;
    public GameObject Loading;
    public GameObject Health;
    public Text CoinText;
    public Text EnemyText;
    public int Coins;
    public int EnemyCount;
    public GameObject WrongCar;

    public GameObject BuyBullets;
    public GameObject MagnetTimeLine;
    public GameObject PowerTimeLine;
    public int BulletFinsih;

    public GameObject PowerAudio;
    public GameObject GamePlay;

    public GameObject Turn;
    public GameObject Hit;
    public GameObject CoinSound;

    /// <summary>
    /// Static fields outlive scene loads. iscomplete is set true by Next just before loading and
    /// reset to false when this manager starts again.
    /// </summary>
    public static bool isShoot;
    public static bool iscomplete;
    public static bool nozoom;

    public Material[] sky;
    public Text LevelT;
    public Text Detail;
    public GameObject Guns;

    public GameObject FireButton;
    public GameObject Sounds;
    public GameObject SECcam;
    void Awake()
    {
        // CurrentGun is a child index under Guns; an index past the child count makes GetChild
        // throw.
        Guns.transform.GetChild(MainMenu.CurrentGun).gameObject.SetActive(true);
    }
    void Start()
    {
        AdsManager.Instance.Nativealargedestroy();
        AdsManager.Instance.HideBanner();
        nozoom = false;
        // Only the values 0 and 1 change the skybox; any other value keeps the scene's own.
        if (MainMenu.CurrentTime == 0)
        {
            RenderSettings.skybox = sky[0];
        }
        else if(MainMenu.CurrentTime == 1)
        {
            RenderSettings.skybox = sky[1];
        }
        iscomplete = false;
        Instance = this;
        // CurrentLevel is zero-based, so a value of 0 shows Level:1.
        LevelT.text = "Level:" + (MainMenu.CurrentLevel + 1);
        Detail.text = "Shoot " + MainMenu.CurrentEnemies + " Enemies To Complete The Mission";
    }

    void Update()
    {
        
        // The buy prompt appears only when BulletFinsih equals exactly 100, and BuyBullet
        // subtracts 100 again.
        if (BulletFinsih == 100)
        {
            isShoot = false;
            FireButton.SetActive(false);
            BuyBullets.SetActive(true);
        }
        CoinText.text = Coins.ToString();
        EnemyText.text = EnemyCount.ToString();
        // This runs every frame once the target is met; the panel check inside LevelComplete keeps
        // its body to a single run.
        if (EnemyCount >= MainMenu.CurrentEnemies)
        {
            LevelComplete();
        }

        if (PlayerController.Instance.isMagnet == true)
        {
            print("running");
            MagnetTimeLine.SetActive(true);
            if (MagnetTimeLine.transform.GetChild(0).GetComponent<Image>().fillAmount > 0)
            {
                // Draining by deltaTime/10 empties a full bar of 1 in 10 seconds. Reaching 0 ends
                // the magnet and refills the bar for the next pickup.
                MagnetTimeLine.transform.GetChild(0).GetComponent<Image>().fillAmount = Mathf.MoveTowards(MagnetTimeLine.transform.GetChild(0).GetComponent<Image>().fillAmount, 0, Time.deltaTime / 10);
                if (MagnetTimeLine.transform.GetChild(0).GetComponent<Image>().fillAmount <= 0)
                {
                    PlayerController.Instance.isMagnet = false;
                    MagnetTimeLine.transform.GetChild(0).GetComponent<Image>().fillAmount = 1;
                    MagnetTimeLine.SetActive(false);
                }
            }
        }
        if (PlayerController.Instance.iSPower == true)
        {
            // While power lasts, the game music is paused each frame. When the bar empties, the
            // music resumes and fidgetcontrollers.forwardSpeed is set to 100.
            GamePlay.GetComponent<AudioSource>().Pause();
            PowerAudio.SetActive(true);
            PowerTimeLine.SetActive(true);
            if (PowerTimeLine.transform.GetChild(0).GetComponent<Image>().fillAmount > 0)
            {
                PowerTimeLine.transform.GetChild(0).GetComponent<Image>().fillAmount = Mathf.MoveTowards(PowerTimeLine.transform.GetChild(0).GetComponent<Image>().fillAmount, 0, Time.deltaTime / 10);
                if (PowerTimeLine.transform.GetChild(0).GetComponent<Image>().fillAmount <= 0)
                {
                    PlayerController.Instance.iSPower = false;
                    PowerTimeLine.transform.GetChild(0).GetComponent<Image>().fillAmount = 1;
                    PowerAudio.SetActive(false);
                    PowerTimeLine.SetActive(false);
                    GamePlay.GetComponent<AudioSource>().Play();
                    PlayerController.Instance.GetComponent<fidgetcontrollers>().forwardSpeed = 100;
                }
            }
        }
    }

    public void LevelFail()
    {
        // The activeSelf guard keeps repeat calls from reopening the panel and repeating the ads.
        if (!LevelFailPanel.activeSelf)
        {
            LevelFailPanel.SetActive(true);
            Sounds.SetActive(false);
            MainPlayer.SetActive(false);
            // While the rewarded panel is up, only the banner is shown; rewardcancel and EC run
            // the full fail ads when that panel is closed.
            if (!rewardedPanel.activeSelf)
            {
                

                AdsManager.Instance.nativeaddLarge();
                AdsManager.Instance.ShowBannerAtTopLeft();
                AdsManager.Instance.FailAd_Heyzapp_Admob_Unity_Applovin_Startapp();
            }
            else
            {

                AdsManager.Instance.ShowBannerAtTopLeft();
            }
        }
    }
    public void LevelComplete()
    {
        if (!LevelCompletePanel.activeSelf)
        {
            LevelCompletePanel.SetActive(true);
            Sounds.SetActive(false);
            MainPlayer.SetActive(false);
            // Coins earned this run are added to the saved total.
            PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins") + Coins);
            // Unlocks the next level only when playing the highest unlocked one. For example, with
            // saved level 3 and CurrentLevel 3 it stores 4, while replaying level 1 keeps 3.
            if (MainMenu.CurrentLevel >= PlayerPrefs.GetInt("level"))
            {
                PlayerPrefs.SetInt("level", MainMenu.CurrentLevel + 1);
                print(PlayerPrefs.GetInt("level"));
            }

            
            AdsManager.Instance.nativeaddLarge();
            AdsManager.Instance.ShowBannerAtTopLeft();
            AdsManager.Instance.CompleteAd_Unity_Admob_Applovin_StartAppIntertitial();
        }
    }
    public void Paused()
    {
        PausePanel.SetActive(true);
        // Stops scaled time; the Resume button sets it back to 1.
        Time.timeScale = 0;

        
        AdsManager.Instance.nativeaddLarge();
        AdsManager.Instance.ShowBannerAtTopLeft();
        AdsManager.Instance.PauseAd_Unity_Heyzapp_admob_applovin_Startapp();
    }
    public void HL()
    {
        // Loads the scene one build index before the current one.
        Application.LoadLevelAsync(Application.loadedLevel - 1);
    }
    public void Buttons(string btn)
    {
        if (btn == "Resume")
        {
            PausePanel.SetActive(false);
            Time.timeScale = 1;
            AdsManager.Instance.Nativealargedestroy();
            AdsManager.Instance.HideBanner();
        }
        else if (btn == "Retry")
        {
            Application.LoadLevelAsync(Application.loadedLevel);

        }
        else if (btn == "Home")
        {
            // Time must run again before Invoke, since its delay counts scaled time and would
            // never elapse while paused.
            Time.timeScale = 1;
            Invoke("HL", 2);
            Loading.SetActive(true);

            AdsManager.Instance.ShowInterstitial();
        }
        else if (btn == "Next")
        {



            // Set before the load so the next scene can read it.
            iscomplete = true;
            Application.LoadLevelAsync(Application.loadedLevel - 1);
        }
        else if (btn == "BuyBullet")
        {
            BulletFinsih = BulletFinsih - 100;
            FireButton.SetActive(true);
            BuyBullets.SetActive(false);
        }
        else if (btn == "fireDown")
        {
            isShoot = true;
        }
        else if (btn == "fireUp")
        {
            isShoot = false;
        }

        else if (btn == "Ok")
        {
            HUD.SetActive(true);
            // The generators on the player stay disabled until Ok is pressed.
            MainPlayer.GetComponent<CoinsGenerator>().enabled = true;
            MainPlayer.GetComponent<ObjectGenerator>().enabled = true;
            MainPlayer.GetComponent<EnemyGenerator>().enabled = true;
            MainPlayer.GetComponent<TrafficGenerator>().enabled = true;
            TG.SetActive(true);
            DP.SetActive(false);

           
        }
        
        else if (btn == "rewardcancel")
        {
            rewardedPanel.SetActive(false);
            
            AdsManager.Instance.nativeaddLarge();
            AdsManager.Instance.ShowBannerAtTopLeft();
            AdsManager.Instance.FailAd_Heyzapp_Admob_Unity_Applovin_Startapp();
        }
        else if (btn == "EC")
        {
            error.SetActive(false);
            rewardedPanel.SetActive(false);
            
            AdsManager.Instance.nativeaddLarge();
            AdsManager.Instance.ShowBannerAtTopLeft();
            AdsManager.Instance.FailAd_Heyzapp_Admob_Unity_Applovin_Startapp();
        }


    }

    public GameObject rewardedPanel;

    public GameObject error;

    /// <summary>
    /// Revives the player. Cars cleared while the fail panel was showing stay gone, and the bar at
    /// HUD child 3/1 refills. The sounds switched off at fail come back.
    /// </summary>
    public void Reward()
    {
        MainPlayer.SetActive(true);
        Sounds.SetActive(true);
        LevelFailPanel.SetActive(false);
        rewardedPanel.SetActive(false);
        HUD.transform.GetChild(3).GetChild(1).GetComponent<Image>().fillAmount = 1;

    }
}
