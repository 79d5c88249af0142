using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The engine host's part: it runs frames of 0.02 s and turns each command into a tap, a key
// press, a slider drag or a physics contact of the player's car. All game logic stays in src/.
public static class Host
{
    public const float FrameLength = 0.02f;

    public static bool Quit { get; private set; }

    /// <summary>Loads the first scene, "Splash", and runs its first frame.</summary>
    public static void Start()
    {
        SceneManager.sceneLoaded -= Scenes.Build;
        SceneManager.sceneLoaded += Scenes.Build;
        Application.quitting -= OnQuit;
        Application.quitting += OnQuit;
        Quit = false;
        SceneManager.LoadScene("Splash");
        EngineHost.RunFrame(FrameLength);
    }

    static void OnQuit() { Quit = true; }

    /// <summary>Carries out one command, then runs a frame (`wait` runs its own frames).</summary>
    public static void Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string arg = words.Length > 1 ? words[1] : null;
        try
        {
            switch (words[0])
            {
                case "tap": Tap(arg, words.Length > 2 ? words[2] : null); break;
                case "wait":
                    for (int i = (int)Math.Round(Number(arg) / FrameLength); i > 0; i--) EngineHost.RunFrame(FrameLength);
                    return;
                case "key": EngineHost.PressKey(Enum.Parse<KeyCode>(arg)); break;
                case "slide": UnityEngine.Object.FindObjectOfType<Slider>().value = Number(arg); break;
                case "drive":
                    Transform car = PlayerCar().transform;
                    car.position = new Vector3(Number(arg), car.position.y, Number(words[2]));
                    car.rotation = Quaternion.Euler(0, Number(words[3]), 0);
                    break;
                case "enter": Touch(arg, "OnTriggerEnter", false); break;
                case "exit": Touch(arg, "OnTriggerExit", false); break;
                case "hit": Touch(arg, "OnCollisionEnter", true); break;
                case "ground":
                    Collider ground = Named(arg ?? "Road").GetComponent<Collider>();
                    foreach (WheelCollider wheel in PlayerCar().GetComponentsInChildren<WheelCollider>()) wheel.ground = ground;
                    break;
                case "press": UnityEngine.Object.FindObjectOfType<RCC_UIController>().pressing = true; break;
                case "release": UnityEngine.Object.FindObjectOfType<RCC_UIController>().pressing = false; break;
                case "show": Show(); break;
                case "prefs":
                    foreach (var pref in PlayerPrefs.All) Console.WriteLine(pref.Key + " = " + pref.Value);
                    break;
                case "quit": Quit = true; return;
                default: Console.WriteLine("unknown command: " + words[0]); return;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
        }
        EngineHost.RunFrame(FrameLength);
    }

    static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

    /// <summary>A UI button: the public method of that name on the active scene's scripts, then the persistent ones.</summary>
    static void Tap(string method, string arg)
    {
        foreach (MonoBehaviour script in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().OrderBy(s => s.gameObject.scene.name == "DontDestroyOnLoad"))
        {
            MethodInfo m = script.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null) continue;
            object[] args = arg == null ? null : new object[] { m.GetParameters()[0].ParameterType == typeof(int) ? int.Parse(arg) : arg };
            m.Invoke(script, args);
            return;
        }
        Console.WriteLine("nothing to tap: " + method);
    }

    static GameObject PlayerCar() { return GameObject.FindGameObjectWithTag("Player"); }

    /// <summary>The active object with that tag, else with that name.</summary>
    static GameObject Named(string name)
    {
        GameObject found = GameObject.FindGameObjectWithTag(name) ?? GameObject.Find(name);
        if (found == null) throw new ArgumentException("no active object " + name);
        return found;
    }

    /// <summary>The player's car and the named object both get the trigger or collision message.</summary>
    static void Touch(string name, string message, bool collision)
    {
        GameObject car = PlayerCar(), other = Named(name);
        Collider carCollider = car.GetComponent<Collider>(), otherCollider = other.GetComponent<Collider>();
        car.SendMessage(message, collision ? new Collision(otherCollider) : otherCollider);
        other.SendMessage(message, collision ? new Collision(carCollider) : carCollider);
    }

    static void Show()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        Console.WriteLine("canvases: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Canvas>().Where(c => c.enabled).Select(c => c.name)));
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            Console.WriteLine(text.name + ": " + text.text);
        // What has no text: where the car is, the rewind slider, the colours of what is drawn and the products offered.
        foreach (IAPButton button in UnityEngine.Object.FindObjectsOfType<IAPButton>().Where(b => b.productId != ""))
            Console.WriteLine(button.name + ": " + button.productId);
        if (PlayerCar() != null) Console.WriteLine("car: " + PlayerCar().transform.position + " yaw " + PlayerCar().transform.eulerAngles.y.ToString("F0"));
        foreach (Slider slider in UnityEngine.Object.FindObjectsOfType<Slider>())
            Console.WriteLine(slider.name + ": " + slider.value + " of " + slider.minValue + " to " + slider.maxValue);
        foreach (Renderer renderer in UnityEngine.Object.FindObjectsOfType<Renderer>())
            Console.WriteLine(renderer.name + ": " + renderer.material.color + (renderer.GetComponent<AutoTransparent>() ? " (see-through)" : ""));
    }
}
