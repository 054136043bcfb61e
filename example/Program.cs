// The start: it does the Unity player's part and no more. It builds the game scene that the editor
// would hold, runs its frames, and passes typed lines on as clicks and contacts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    // GameManager's objects that the status line shows: the first five are active at the start.
    static readonly string[] Shown = { "MainPlayer", "DP", "FireButton", "Sounds", "GamePlay", "HUD", "TG", "LevelFailPanel", "LevelCompletePanel", "PausePanel", "Loading", "BuyBullets", "MagnetTimeLine", "PowerTimeLine", "PowerAudio", "rewardedPanel", "error" };

    /// <summary>Empties the scene and builds the game scene, build index 1, in it.</summary>
    public static GameManager BuildScene()
    {
        // Destroys every object left in the scene and resets timers, time and time scale, so each
        // call, as in each test, starts with nothing from before that Find or the tag counts could
        // see.
        Engine.Clear();
        // Index 1 is the game scene; later scene loads overwrite it, and Status prints it.
        Application.loadedLevel = 1;
        Camera camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        camera.orthographicSize = 10;
        camera.aspect = 2;

        GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
        // Each public GameObject field gets a new object named after the field, and each Text
        // field gets a Text on its own object; fields of other types are left alone.
        foreach (FieldInfo field in typeof(GameManager).GetFields())
        {
            if (field.FieldType == typeof(GameObject))
            {
                GameObject obj = new GameObject(field.Name);
                // IndexOf gives -1 for an unlisted name, and -1 < 5, so unlisted objects such as
                // Guns start active; of the listed ones only positions 0 to 4 start active, so
                // HUD, at 5, starts inactive.
                obj.SetActive(Array.IndexOf(Shown, field.Name) < 5);
                field.SetValue(manager, obj);
            }
            else if (field.FieldType == typeof(Text))
            {
                field.SetValue(manager, new GameObject(field.Name).AddComponent<Text>());
            }
        }
        // Children are read by index; the tests reach the Image at HUD child 3, child 1.
        Child(manager.HUD);
        Child(manager.HUD);
        Child(manager.HUD);
        GameObject bars = Child(manager.HUD);
        Child(bars);
        Child(bars).AddComponent<Image>();
        Child(manager.MagnetTimeLine).AddComponent<Image>();
        Child(manager.PowerTimeLine).AddComponent<Image>();
        // Both guns start inactive; MainMenu.CurrentGun indexes the one the tests expect to be
        // active after start.
        Child(manager.Guns).SetActive(false);
        Child(manager.Guns).SetActive(false);
        manager.GamePlay.AddComponent<AudioSource>().Play();
        manager.sky = new[] { new Material(), new Material() };

        GameObject player = manager.MainPlayer;
        player.tag = "Player";
        player.AddComponent<BoxCollider>();
        player.AddComponent<PlayerController>();
        // 100 units a second, which is 2 units per 1/50 s frame at time scale 1.
        player.AddComponent<fidgetcontrollers>().forwardSpeed = 100;
        GameObject coin = Generator<CoinsGenerator>(player, "Coin", 5, 10);
        GameObject pickup = Generator<ObjectGenerator>(player, "Pickup", 30, 60);
        GameObject car = Generator<TrafficGenerator>(player, "Traffic", 20, 40);
        car.AddComponent<Animator>().enabled = false;
        car.AddComponent<BoxCollider>();
        CarMovement carMovement = car.AddComponent<CarMovement>();
        carMovement.speed = 40;
        // The wheel children belong to the prefab, so TakeOut removes them too and each copy gets
        // its own.
        carMovement.wheels = new[] { Child(car).transform, Child(car).transform };

        // All generators start disabled; the tests expect the Ok button to enable them.
        EnemyGenerator enemies = player.AddComponent<EnemyGenerator>();
        enemies.enabled = false;
        enemies.MinTime = 3;
        enemies.MaxTime = 5;
        GameObject enemy = new GameObject("Enemy") { tag = "Enemy" };
        enemy.AddComponent<Enemy>();
        enemy.AddComponent<BoxCollider>();
        CarMovement enemyMovement = enemy.AddComponent<CarMovement>();
        enemyMovement.speed = 120;
        enemyMovement.wheels = new Transform[0];
        enemies.EnemyCars = new List<GameObject> { enemy };
        // Once out of the scene list, the prefabs' scripts never run and Find and Status never see
        // them; copies made by Instantiate re-enter the scene through the GameObject constructor.
        foreach (GameObject prefab in new[] { coin, pickup, car, enemy })
        {
            TakeOut(prefab);
        }

        RewardedVideo_Admob video = new GameObject("RewardedVideo").AddComponent<RewardedVideo_Admob>();
        video.infoText = new GameObject("infoText").AddComponent<Text>();
        // Not empty, since RewardBasedVideoAd.LoadAd fails on an empty ID.
        video.rewardedVideoID = "rewarded-video";
        return manager;
    }

    /// <summary>Runs that many seconds of frames of 1/50 s.</summary>
    public static void Wait(float seconds)
    {
        // 0.02 s gives 1 frame and 1.9 s gives 95; Math.Round rounds halves to even, so 0.01 s
        // gives no frame.
        for (int i = 0; i < Math.Round(seconds * 50); i++)
        {
            // Frame scales this by Time.timeScale, so while the game is paused frames run but no
            // game time passes.
            Engine.Frame(0.02f);
        }
    }

    public static void Main()
    {
        GameManager manager = BuildScene();
        float clock = 0;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Commands are wait S, hit A B, A field = V and A Method [V]; a line of fewer than two
            // words is skipped.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 2)
            {
                continue;
            }
            if (words[0] == "wait")
            {
                float seconds = float.Parse(words[1]);
                Wait(seconds);
                // Adds the requested seconds, not scaled time, so the clock still runs while the
                // game is paused.
                clock += seconds;
                Status(manager, clock);
            }
            else if (words[0] == "hit" && words.Length == 3)
            {
                GameObject obj = Find(words[1]), other = Find(words[2]);
                if (obj && other)
                {
                    // Every component of the first object gets OnCollisionEnter, with the second
                    // object as the other party; nothing is sent if either name is not found.
                    obj.SendMessage("OnCollisionEnter", new Collision(other));
                }
            }
            else if (words.Length == 4 && words[2] == "=")
            {
                Set(words[0], words[1], words[3]);
            }
            else
            {
                Call(words[0], words[1], words.ElementAtOrDefault(2));
            }
        }
    }

    static GameObject Child(GameObject parent)
    {
        GameObject child = new GameObject(parent.name + "Child");
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>
    /// T may be CoinsGenerator or a subclass; the prefab's tag equals its name, which copies keep
    /// and Status counts.
    /// </summary>
    static GameObject Generator<T>(GameObject player, string prefab, float minDistance, float maxDistance) where T : CoinsGenerator, new()
    {
        T generator = player.AddComponent<T>();
        generator.enabled = false;
        generator.availableObjects = new[] { new GameObject(prefab) { tag = prefab } };
        generator.objects = new List<GameObject>();
        generator.objectsMinDistance = minDistance;
        generator.objectsMaxDistance = maxDistance;
        generator.objectsMinZ = -6;
        generator.objectsMaxZ = 6;
        return generator.availableObjects[0];
    }

    // A prefab is kept out of the scene; Instantiate puts its copies in.
    static void TakeOut(GameObject prefab)
    {
        Engine.scene.Remove(prefab);
        prefab.transform.children.ForEach(child => TakeOut(child.gameObject));
    }

    static GameObject Find(string name)
    {
        GameObject obj = Engine.scene.Find(o => o.name == name);
        if (!obj)
        {
            Console.WriteLine("No object " + name);
        }
        return obj;
    }

    static void Call(string name, string method, string value)
    {
        GameObject obj = Find(name);
        MethodInfo own = typeof(GameObject).GetMethod(method);
        if (obj && own != null)
        {
            // A GameObject method gets the text converted to each parameter's type, so HUD
            // SetActive true passes true.
            own.Invoke(obj, own.GetParameters().Select(p => Convert.ChangeType(value, p.ParameterType)).ToArray());
        }
        else if (obj)
        {
            // Otherwise the text, or null when there is none, goes as a message argument to the
            // object's components.
            obj.SendMessage(method, value);
        }
    }

    static void Set(string name, string field, string value)
    {
        GameObject obj = Engine.scene.Find(o => o.name == name);
        // Takes the first component that has a public field of that name; failing that, a type
        // named by the first word is tried for a public static field, and target stays null, as a
        // static field needs.
        Component target = obj?.components.Find(c => c.GetType().GetField(field) != null);
        FieldInfo info = target?.GetType().GetField(field) ?? Type.GetType(name)?.GetField(field, BindingFlags.Public | BindingFlags.Static);
        if (info == null)
        {
            Console.WriteLine("No field " + field + " on " + name);
        }
        else
        {
            info.SetValue(target, Convert.ChangeType(value, info.FieldType));
        }
    }

    static void Status(GameManager manager, float clock)
    {
        Text info = Engine.scene.Find(o => o.name == "infoText").GetComponent<Text>();
        // Lists the names whose object is itself active, whatever its parents are.
        IEnumerable<string> active = Shown.Where(name => Engine.scene.Exists(o => o.name == name && o.activeSelf));
        Func<string, int> count = tag => Engine.scene.Count(o => o.tag == tag);
        Console.WriteLine("t " + clock.ToString("0.00") + " | z " + manager.MainPlayer.transform.position.z.ToString("0.0")
            + " | " + manager.LevelT.text + " | coins " + manager.CoinText.text + " | enemies " + manager.EnemyText.text
            + " | info " + info.text + " | active " + string.Join(",", active)
            + " | Coin " + count("Coin") + " Traffic " + count("Traffic") + " Enemy " + count("Enemy")
            + " | timeScale " + Time.timeScale + " | level " + Application.loadedLevel);
    }
}
