/*
 * Plays the game the way a player would and checks the results. NewScene sets the MainMenu
 * choices, builds a fresh scene with Program.BuildScene and runs one frame. Each test then presses
 * GameManager buttons or calls its methods, runs frames with Program.Wait, and asserts on objects,
 * texts and fill bars. Ad calls are checked by counting the lines AdsManager prints into the
 * captured console output. PlayerPrefs, Time, GameManager.isShoot and GameManager.iscomplete are
 * static, so each test sets the values it relies on rather than trusting earlier tests.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    GameManager game;
    StringWriter output;

    /// <summary>
    /// The MainMenu choices are set before the build because the game scene reads them; the new
    /// writer makes Said count only the output of this scene.
    /// </summary>
    void NewScene(int level = 0, int enemies = 3, int gun = 0, int time = 0)
    {
        MainMenu.CurrentLevel = level;
        MainMenu.CurrentEnemies = enemies;
        MainMenu.CurrentGun = gun;
        MainMenu.CurrentTime = time;
        Console.SetOut(output = new StringWriter());
        game = Program.BuildScene();
        // Awake and Start run only inside a frame, so one frame is needed before the start state
        // can be checked.
        Program.Wait(0.02f);
    }

    static RewardedVideo_Admob Video() => Engine.scene.Find(o => o.name == "RewardedVideo").GetComponent<RewardedVideo_Admob>();

    static GameObject[] Tagged(string tag) => Engine.scene.Where(o => o.tag == tag).ToArray();

    /// <summary>
    /// Splitting on the whole line and subtracting one counts its occurrences: two matching lines
    /// give three pieces, so the result is 2.
    /// </summary>
    int Said(string ad) => output.ToString().Split("AdsManager: " + ad + Environment.NewLine).Length - 1;

    /// <summary>
    /// The clone keeps the prefab's position, so it starts at z 0.
    /// </summary>
    GameObject SpawnCar() => UnityEngine.Object.Instantiate(game.MainPlayer.GetComponent<TrafficGenerator>().availableObjects[0]);

    GameObject SpawnEnemy()
    {
        game.MainPlayer.GetComponent<EnemyGenerator>().GeneratEnemy();
        // Single also asserts that exactly one enemy exists, which holds because the prefab is out
        // of the scene.
        return Tagged("Enemy").Single();
    }

    [Fact]
    public void LevelStartShowsGunSkyAndTexts()
    {
        NewScene(level: 2, enemies: 4, gun: 1, time: 1);
        Assert.True(game.Guns.transform.GetChild(1).gameObject.activeSelf && !game.Guns.transform.GetChild(0).gameObject.activeSelf);
        Assert.Same(game.sky[1], RenderSettings.skybox);
        Assert.Equal("Level:3", game.LevelT.text);
        Assert.Equal("Shoot 4 Enemies To Complete The Mission", game.Detail.text);

        NewScene(time: 0);
        Assert.Same(game.sky[0], RenderSettings.skybox);
        // Cleared so the test can see that time 2 sets no sky.
        RenderSettings.skybox = null;
        NewScene(time: 2);
        Assert.Null(RenderSettings.skybox);
    }

    [Fact]
    public void OkStartsSpawningAheadInSideLanes()
    {
        NewScene();
        Program.Wait(1);
        Assert.Empty(Tagged("Coin"));

        game.Buttons("Ok");
        Assert.True(game.HUD.activeSelf && game.TG.activeSelf && !game.DP.activeSelf);
        GameObject player = game.MainPlayer;
        Assert.True(player.GetComponent<CoinsGenerator>().enabled && player.GetComponent<ObjectGenerator>().enabled);
        Assert.True(player.GetComponent<TrafficGenerator>().enabled && player.GetComponent<EnemyGenerator>().enabled);
        Program.Wait(1);
        foreach (GameObject[] spawned in new[] { Tagged("Coin"), Tagged("Pickup"), Tagged("Traffic") })
        {
            Assert.Contains(spawned, o => o.transform.position.z > player.transform.position.z);
            // Every spawned object is expected at least 1.5 units to the side of x 0.
            Assert.All(spawned, o => Assert.True(Math.Abs(o.transform.position.x) >= 1.5f));
        }
        Program.Wait(5);
        Assert.NotEmpty(Tagged("Enemy"));
        // 1 + 50 + 50 + 250 frames of 0.02 s at 100 units a second take the player to z 702.
        Assert.InRange(player.transform.position.z, 700, 704);
    }

    [Fact]
    public void CarsMoveForwardTrainsTwiceAndGoOnFail()
    {
        NewScene();
        GameObject car = SpawnCar(), train = SpawnCar();
        train.GetComponent<CarMovement>().istrain = true;
        Program.Wait(1);
        // 50 frames at speed 40 give z 40; the train is expected to cover twice that distance.
        Assert.Equal(40, car.transform.position.z, 0.1f);
        Assert.Equal(80, train.transform.position.z, 0.1f);

        game.LevelFail();
        Program.Wait(0.02f);
        // The bool conversion is false for destroyed objects, so both cars must be gone one frame
        // after the fail.
        Assert.False(car || train);
    }

    [Fact]
    public void EnemyChasesWeavesAndHoldsBack()
    {
        NewScene();
        GameObject enemy = SpawnEnemy();
        float spawnZ = enemy.transform.position.z;
        Program.Wait(0.02f);
        // Within one frame the enemy is expected 5 units to a side and 97 to 100 units lower in z
        // than where it spawned.
        Assert.Equal(5, Math.Abs(enemy.transform.position.x));
        Assert.InRange(enemy.transform.position.z, spawnZ - 100, spawnZ - 97);

        Vector3 player = game.MainPlayer.transform.position;
        // The enemy is expected to hold x 5 when 49 units ahead of the player, but to reach x 0
        // within a second when 55 units ahead.
        enemy.transform.position = new Vector3(5, 0, player.z + 49);
        Program.Wait(0.02f);
        Assert.Equal(5, enemy.transform.position.x);
        enemy.transform.position = new Vector3(5, 0, player.z + 55);
        Program.Wait(1);
        Assert.Equal(0, enemy.transform.position.x, 0.1f);

        CarMovement movement = enemy.GetComponent<CarMovement>();
        // At 85 units ahead, speed is expected to drop from 120 to 65, stay there through 2.42 s
        // and be 115 by 2.62 s.
        enemy.transform.position = new Vector3(0, 0, game.MainPlayer.transform.position.z + 85);
        Program.Wait(0.02f);
        Assert.Equal(65, movement.speed);
        Program.Wait(2.4f);
        Assert.Equal(65, movement.speed);
        Program.Wait(0.2f);
        Assert.Equal(115, movement.speed);
    }

    [Fact]
    public void EnemyHitsWreckTrafficAndEndOnAnythingButRoad()
    {
        NewScene();
        GameObject enemy = SpawnEnemy(), car = SpawnCar();
        GameObject road = new GameObject("road") { tag = "road" };
        road.AddComponent<BoxCollider>();
        // A hit on traffic is expected to turn its Animator on and its collider off, and to
        // destroy the car between 0.9 and 1.1 s later.
        enemy.SendMessage("OnCollisionEnter", new Collision(car));
        Assert.True(car.GetComponent<Animator>().enabled && !car.GetComponent<BoxCollider>().enabled);
        Program.Wait(0.9f);
        Assert.True(car);
        Program.Wait(0.2f);
        Assert.False(car);

        // Contact with the road is expected to leave the enemy in place; contact with the player
        // destroys it.
        enemy.SendMessage("OnCollisionEnter", new Collision(road));
        Program.Wait(0.02f);
        Assert.True(enemy);
        enemy.SendMessage("OnCollisionEnter", new Collision(game.MainPlayer));
        Program.Wait(0.02f);
        Assert.False(enemy);
    }

    [Fact]
    public void CountersShowAndCompleteSavesOnce()
    {
        // PlayerPrefs outlives scenes and tests, so the stored values are set first.
        PlayerPrefs.SetInt("coins", 10);
        PlayerPrefs.SetInt("level", 0);
        NewScene(level: 2, enemies: 2);
        game.Coins = 7;
        game.EnemyCount = 1;
        Program.Wait(0.02f);
        Assert.Equal("7 1", game.CoinText.text + " " + game.EnemyText.text);
        Assert.False(game.LevelCompletePanel.activeSelf);

        game.EnemyCount = 2;
        Program.Wait(0.1f);
        Assert.True(game.LevelCompletePanel.activeSelf && !game.MainPlayer.activeSelf);
        // Coins are 10 + 7 = 17 and level is 3, one past index 2; five frames still show the ad
        // only once.
        Assert.Equal((17, 3), (PlayerPrefs.GetInt("coins"), PlayerPrefs.GetInt("level")));
        Assert.Equal(1, Said("show complete ad"));

        PlayerPrefs.SetInt("level", 5);
        NewScene(level: 2, enemies: 0);
        Assert.Equal(5, PlayerPrefs.GetInt("level"));
    }

    [Fact]
    public void BulletsRunOutAndAreBought()
    {
        NewScene();
        game.Buttons("fireDown");
        Assert.True(GameManager.isShoot);
        game.Buttons("fireUp");
        Assert.False(GameManager.isShoot);

        game.Buttons("fireDown");
        // BulletFinsih at 100 is expected to stop fire and offer bullets within a frame; buying
        // sets it back to 0.
        game.BulletFinsih = 100;
        Program.Wait(0.02f);
        Assert.False(GameManager.isShoot || game.FireButton.activeSelf);
        Assert.True(game.BuyBullets.activeSelf);
        game.Buttons("BuyBullet");
        Assert.Equal(0, game.BulletFinsih);
        Assert.True(game.FireButton.activeSelf && !game.BuyBullets.activeSelf);
    }

    [Fact]
    public void MagnetLastsTenSeconds()
    {
        NewScene();
        PlayerController.Instance.isMagnet = true;
        Image bar = game.MagnetTimeLine.transform.GetChild(0).GetComponent<Image>();
        // Half of ten seconds leaves the bar half full; past ten seconds the magnet ends and the
        // bar is refilled to 1.
        Program.Wait(5);
        Assert.True(game.MagnetTimeLine.activeSelf);
        Assert.Equal(0.5f, bar.fillAmount, 0.01f);
        Program.Wait(5.1f);
        Assert.False(PlayerController.Instance.isMagnet || game.MagnetTimeLine.activeSelf);
        Assert.Equal(1, bar.fillAmount);
    }

    [Fact]
    public void PowerPausesMusicAndEndsAtSpeed100()
    {
        NewScene();
        AudioSource music = game.GamePlay.GetComponent<AudioSource>();
        PlayerController.Instance.iSPower = true;
        // Set to 200 so the end of the power can be seen setting the speed back to 100.
        game.MainPlayer.GetComponent<fidgetcontrollers>().forwardSpeed = 200;
        Program.Wait(5);
        Assert.False(music.isPlaying);
        Assert.True(game.PowerAudio.activeSelf && game.PowerTimeLine.activeSelf);
        Program.Wait(5.1f);
        Assert.True(music.isPlaying);
        Assert.False(PlayerController.Instance.iSPower || game.PowerAudio.activeSelf || game.PowerTimeLine.activeSelf);
        Assert.Equal(100, game.MainPlayer.GetComponent<fidgetcontrollers>().forwardSpeed);
    }

    [Fact]
    public void FailOpensOnceAndHoldsAdsWhileRewardIsOffered()
    {
        NewScene();
        game.LevelFail();
        // A second fail is expected to change nothing and show no second ad.
        game.LevelFail();
        Assert.True(game.LevelFailPanel.activeSelf && !game.Sounds.activeSelf && !game.MainPlayer.activeSelf);
        Assert.Equal(1, Said("show fail ad"));

        // With the reward offer open, a fail shows the banner and holds back the fail ad until
        // either button closes the offer; only rewardcancel leaves error active.
        foreach (string button in new[] { "rewardcancel", "EC" })
        {
            NewScene();
            game.rewardedPanel.SetActive(true);
            game.error.SetActive(true);
            game.LevelFail();
            Assert.Equal(1, Said("show banner at top left"));
            Assert.Equal(0, Said("show fail ad"));
            game.Buttons(button);
            Assert.False(game.rewardedPanel.activeSelf);
            Assert.Equal(button == "rewardcancel", game.error.activeSelf);
            Assert.Equal(1, Said("show fail ad"));
        }
    }

    [Fact]
    public void PauseAndSceneButtons()
    {
        NewScene();
        game.Paused();
        Assert.True(Time.timeScale == 0 && game.PausePanel.activeSelf);
        Assert.Equal(1, Said("show pause ad"));
        float z = game.MainPlayer.transform.position.z;
        // At time scale 0 each frame has zero delta, so the player does not move.
        Program.Wait(1);
        Assert.Equal(z, game.MainPlayer.transform.position.z);
        game.Buttons("Resume");
        Assert.True(Time.timeScale == 1 && !game.PausePanel.activeSelf);

        game.Paused();
        game.Buttons("Home");
        Assert.True(game.Loading.activeSelf);
        // Home is expected to load scene 0 between 1.9 and 2.1 s later.
        Program.Wait(1.9f);
        Assert.Equal(1, Application.loadedLevel);
        Program.Wait(0.2f);
        Assert.Equal(0, Application.loadedLevel);

        NewScene();
        game.Buttons("Retry");
        Assert.Contains("Scene 1 loaded", output.ToString());
        GameManager.iscomplete = false;
        game.Buttons("Next");
        Assert.True(GameManager.iscomplete && Application.loadedLevel == 0);
    }

    [Fact]
    public void RewardedVideoRevivesThePlayer()
    {
        NewScene();
        Video().ResetScene();
        Assert.Equal(0, Application.loadedLevel);
        NewScene();
        RewardedVideo_Admob video = Video();
        game.LevelFail();
        // The HUD bar built in BuildScene, lowered so the revive can be seen refilling it.
        game.HUD.transform.GetChild(3).GetChild(1).GetComponent<Image>().fillAmount = 0.2f;

        // An empty ID makes RewardBasedVideoAd's load fail on the next frame.
        video.rewardedVideoID = "";
        video.Reward_Video_Load();
        Program.Wait(0.02f);
        Assert.StartsWith("Failed ", video.infoText.text);
        // With nothing loaded, the test expects the AdsManager rewarded video instead, and the
        // fail panel stays open.
        video.Reward_Video_Show();
        Assert.Equal(1, Said("show rewarded video of Unity or StartApp"));
        Assert.True(game.LevelFailPanel.activeSelf);

        video.rewardedVideoID = "rewarded-video";
        video.Reward_Video_Load();
        Program.Wait(0.02f);
        Assert.Equal("Loaded", video.infoText.text);
        // RewardBasedVideoAd.Show here gives the reward at once, so the revive is visible without
        // a frame; the fallback count stays at 1.
        video.Reward_Video_Show();
        Assert.True(game.MainPlayer.activeSelf && game.Sounds.activeSelf && !game.LevelFailPanel.activeSelf && !game.rewardedPanel.activeSelf);
        Assert.Equal(1, game.HUD.transform.GetChild(3).GetChild(1).GetComponent<Image>().fillAmount);
        Assert.Equal(1, Said("show rewarded video of Unity or StartApp"));
    }
}
