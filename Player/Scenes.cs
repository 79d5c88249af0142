/*
 * Host.Start hooks Build to SceneManager.sceneLoaded, so each scene load arrives here by name and
 * that scene's objects are built in code. The scene builders create objects through Box, Child and
 * Wheels, add the game's scripts, and set the fields that point at the game's own types. They then
 * call Fill, which gives every engine-typed public field that is still null a blank child and
 * sizes the named arrays. Any step that uses a filled field must come after its Fill call. A scene
 * name not in the switch gets nothing.
 */
using System;
using System.Linq;
using System.Reflection;
using Game.Model;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Builds each scene that the game loads, with the objects, names, tags and sizes its scripts look
// up; engine scenes are not written, so everything else is a blank object.
public static class Scenes
{
    /// <summary>The published game-design sheet (stubs/web/feeds).</summary>
    public const string SpreadsheetId = "standin-sheet";

    public static void Build(Scene scene, LoadSceneMode mode)
    {
        switch (scene.name)
        {
            case "Splash": Splash(); break;
            case "ChooseMode":
                // The pairs size the menu's array fields. LevelScores, for example, gets ten blank
                // children named LevelScores0 to LevelScores9 under the ChooseMode object; an
                // engine-typed array that is not listed stays null.
                ChooseMode menu = Fill(new GameObject("ChooseMode").AddComponent<ChooseMode>(),
                    ("moreGamesImage", 2), ("moreGamesObj", 2), ("ModesStar", 3), ("LevelScores", 10), ("LevelStars", 10),
                    ("StarTex", 4), ("ControllerImg", 3), ("SoundOn_Off", 2), ("MusicOn_Off", 2), ("SubModeLocks", 5), ("LevelLocks", 10));
                // SettingAlert is read after Fill has run, so this line must stay below the Fill
                // call.
                menu.SettingAlert.gameObject.AddComponent<Animation>();
                break;
            case "Loading": Fill(new GameObject("Loading").AddComponent<Loading>()); break;
            case "PlayArea": PlayArea(); break;
        }
    }

    static void Splash()
    {
        // GameURL is a ScriptableObject rather than a component, and Fill never touches the game's
        // own types, so it is created and given the sheet id here.
        AnalyticsManager analytics = new GameObject("AnalyticsManager").AddComponent<AnalyticsManager>();
        analytics.gameURL = ScriptableObject.CreateInstance<GameURL>();
        analytics.gameURL.spreadsheetId = SpreadsheetId;
        FirebaseInit firebase = Fill(new GameObject("FirebaseInit").AddComponent<FirebaseInit>());
        // noInternetPanel is read only after Fill, so its Canvas is added to Fill's blank object,
        // which then starts inactive.
        firebase.noInternetPanel.AddComponent<Canvas>();
        firebase.noInternetPanel.SetActive(false);
        new GameObject("CrashlyticsInit").AddComponent<CrashlyticsInit>();
        GameObject sound = new GameObject("ForSound");
        Fill(sound.AddComponent<BGSound>());
        sound.AddComponent<AudioListener>();
        // The ads manager's links are set here. Its MoreGames and RateUs open moreGamesURL and
        // rateUsURL.
        GoogleMobileAdsDemoScript ads = new GameObject("GogleAds").AddComponent<GoogleMobileAdsDemoScript>();
        ads.applinkURL = "https://play.google.com/store/apps/details?id=com.standin.citytaxi";
        ads.marketingAppName = "City Taxi Driver";
        ads.moreGamesURL = "https://play.google.com/store/apps/developer?id=StandIn+Games";
        ads.rateUsURL = "https://play.google.com/store/apps/details?id=com.zenvono.realcarparking3dgame";
    }

    static void PlayArea()
    {
        GameObject main = new GameObject("PlayArea");
        PlayArea playArea = main.AddComponent<PlayArea>();
        CarCamera carCamera = main.AddComponent<CarCamera>();
        // The road is 300 by 300 across, with its top at y -26.5. Host's ground command finds it
        // by this name when no argument is given.
        Box("Road", new Vector3(0, -27, 0), new Vector3(300, 1, 300));

        // Each of the 30 levels: a group of checkpoints and a group with the parking place and an obstacle.
        playArea.AllCheckPoint = new Transform[30];
        playArea.ObstaclePoint = new Transform[30];
        for (int level = 0; level < 30; level++)
        {
            // Group names count from 1 while the array indexes count from 0, so index 4 holds
            // CheckPoints5 and Obstacles5.
            GameObject checkpoints = new GameObject("CheckPoints" + (level + 1));
            // The four checkpoints stand in a row at z 30, at x -20, -10, 0 and 10.
            for (int i = 0; i < 4; i++)
                Box("CheckPoint", new Vector3(-20 + 10 * i, -24, 30), new Vector3(4, 6, 1), checkpoints).AddComponent<ParticleSystem>();
            GameObject obstacles = new GameObject("Obstacles" + (level + 1));
            // The tags let Host's enter, exit and hit commands reach these objects through Named,
            // which looks up a tag before a name.
            Box("ParkingPlace", new Vector3(30, -26, 30), new Vector3(5, 1, 8), obstacles).tag = "ParkingPlace";
            GameObject obstacle = Box("Obstacle", new Vector3(0, -20, 0), new Vector3(4, 40, 1), obstacles);
            obstacle.tag = "Obstacle";
            // The Renderer gives the obstacle a material colour, which Host's show command prints.
            obstacle.AddComponent<Renderer>();
            checkpoints.SetActive(false);
            obstacles.SetActive(false);
            playArea.AllCheckPoint[level] = checkpoints.transform;
            playArea.ObstaclePoint[level] = obstacles.transform;
        }

        carCamera.ALL_Cars = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            // All three cars share one spot and the Player tag, so Host's PlayerCar gets whichever
            // one FindGameObjectWithTag returns.
            GameObject car = Box("Car" + i, new Vector3(0, -26, 0), new Vector3(1.8f, 1.5f, 4));
            car.tag = "Player";
            car.AddComponent<Rigidbody>();
            car.AddComponent<RCC_CarControllerV3>();
            car.AddComponent<RCC_CameraConfig>();
            car.AddComponent<TimeKeeper>();
            Child("Interior", car).AddComponent<Camera>();
            CarCollision collision = car.AddComponent<CarCollision>();
            collision.PA = playArea;
            collision.AllWheelColliders = Wheels(car);
            collision.FillBar = Child("FillBar", new GameObject("ParkingBar" + i)).AddComponent<Image>();
            // Fill runs after PA, AllWheelColliders and FillBar are set, so it keeps them and only
            // blanks the car's other engine-typed fields.
            Fill(collision);
            carCamera.ALL_Cars[i] = car.transform;
        }
        Fill(carCamera, ("CameraImg", 5));
        Fill(playArea, ("MissionNo", 3), ("PlayAreaStars", 3), ("StarTex", 1), ("GameWinStarTex", 3));
        // moreGameObj exists only after the Fill call above, so this line must follow it.
        playArea.moreGameObj.SetActive(false);
        playArea.Green = new Color32(0, 255, 0, 255);
        playArea.Orange = new Color32(255, 165, 0, 255);
        new GameObject("All Audio Sources");

        GameObject rccCamera = new GameObject("RCCCamera");
        rccCamera.AddComponent<RCC_Camera>();
        rccCamera.AddComponent<ClearSight>();

        // One AI car that drives round its path once the player passes StartCar.
        GameObject path = new GameObject("AIPath");
        path.transform.position = new Vector3(10, -26, 10);
        for (int i = 0; i < 4; i++)
            Child("Waypoint" + i, path).transform.position = new Vector3(10 + 20 * (i % 2), -26, 10 + 20 * (i / 2));
        path.AddComponent<DrawGizmo>();
        GameObject ai = Box("AICar", new Vector3(0, -26, 20), new Vector3(1.8f, 1.5f, 4));
        ai.tag = "AICar";
        ai.AddComponent<Rigidbody>();
        AICarDriving driving = ai.AddComponent<AICarDriving>();
        driving.PathGroup = path.transform;
        driving.COM = Child("COM", ai).transform;
        driving.WC = Wheels(ai);
        driving.distance = 2;
        driving.TopSpeed = 30;
        driving.CurrentLoop = AICarDriving.Loop.Yes;
        ai.AddComponent<TimeKeeper_AI>();
        // StartCar lies at z 5, between the player's spawn at z 0 and the AI car at z 20. Its
        // AICar field links it to this driver.
        Box("StartCar", new Vector3(0, -26, 5), new Vector3(6, 3, 2)).AddComponent<StartCar>().AICar = driving;

        // The accelerator pedal, and a button sized to the screen.
        GameObject pedal = new GameObject("Pedal");
        pedal.AddComponent<RCC_UIController>();
        pedal.AddComponent<ScaleRawimage>();
        GameObject screen = new GameObject("Screen");
        screen.GetComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080);
        BTScale button = new GameObject("PauseButton").AddComponent<BTScale>();
        button.parentsize = screen.GetComponent<RectTransform>();
        button.realwidth = 100;
        button.realheight = 100;
    }

    static GameObject Child(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>An object with a collider: a box at its position, its scale as size.</summary>
    static GameObject Box(string name, Vector3 position, Vector3 size, GameObject parent = null)
    {
        GameObject box = parent == null ? new GameObject(name) : Child(name, parent);
        box.transform.position = position;
        // A collider is a box built from position and localScale, so the scale is the box size.
        // The group parents stay at the origin with unit scale, so that size is also the world
        // size.
        box.transform.localScale = size;
        box.AddComponent<Collider>();
        return box;
    }

    static WheelCollider[] Wheels(GameObject car)
    {
        // The car gets four children, Wheel0 to Wheel3, each with a WheelCollider, returned in
        // that order.
        return Enumerable.Range(0, 4).Select(i => Child("Wheel" + i, car).AddComponent<WheelCollider>()).ToArray();
    }

    /// <summary>
    /// Gives each unset public field of an engine type a new blank object named after the field,
    /// and each array named here that many; the scripts' own types are left to the caller.
    /// </summary>
    static T Fill<T>(T component, params (string field, int length)[] arrays) where T : Component
    {
        foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // For an array, the element type decides. A Transform[] counts as an engine type,
            // while an array of one of the game's types is skipped.
            Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
            // A field that is already set, in the script's initializer or by the caller, is kept.
            // Only types from the assembly that defines GameObject are filled.
            if (field.GetValue(component) != null || type.Assembly != typeof(GameObject).Assembly) continue;
            // When no pair names the field, FirstOrDefault gives the default tuple (null, 0), so
            // the length is 0 and the array is left null. If a name appears twice, the first pair
            // wins.
            int length = arrays.FirstOrDefault(a => a.field == field.Name).length;
            if (!field.FieldType.IsArray)
            {
                field.SetValue(component, Blank(type, field.Name, component.gameObject));
            }
            else if (length > 0)
            {
                Array items = Array.CreateInstance(type, length);
                // Element names add the index. StarTex with length 4 gives StarTex0 to StarTex3.
                for (int i = 0; i < length; i++) items.SetValue(Blank(type, field.Name + i, component.gameObject), i);
                field.SetValue(component, items);
            }
        }
        return component;
    }

    static object Blank(Type type, string name, GameObject parent)
    {
        // Textures need no object: any Texture-typed field gets a new blank Texture2D.
        if (typeof(Texture).IsAssignableFrom(type)) return new Texture2D();
        GameObject blank = Child(name, parent);
        if (type == typeof(GameObject)) return blank;
        // GameObject and Transform fields get the child itself. Any other type is added to the
        // child as a component, so each filled field has its own child named after it.
        return type == typeof(Transform) ? blank.transform : blank.AddComponent(type);
    }
}
