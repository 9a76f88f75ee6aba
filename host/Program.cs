// The start: does the host's part of a Unity player. It loads scene 0, turns typed commands into
// clicks, button presses and frames, and prints the screen after each.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Turns each typed line into one action plus a number of engine frames, then prints the screen.
/// Main registers the scenes, loads the menu and runs one frame, then reads standard input until it
/// ends. Every accepted line either calls a GameManager method, queues a button press, or sets a
/// wait length. The frames then run, and Print writes the screen from whatever objects are active
/// at that moment.
/// </summary>
public static class Program
{
    /// <summary>
    /// Each word runs its action once before any frame advances. The arrow words only queue a
    /// press, which GetButtonDown reports during the next frame only.
    /// </summary>
    private static readonly Dictionary<string, System.Action> Commands = new Dictionary<string, System.Action>
    {
        ["play"] = () => GameManager.Instance.Play(),
        ["menu"] = () => GameManager.Instance.Menu(),
        ["quit"] = () => GameManager.Instance.Quit(),
        ["left"] = () => Input.Press("BtnLeft"),
        ["right"] = () => Input.Press("BtnRight"),
        ["up"] = () => Input.Press("BtnUp"),
    };

    public static void Main(string[] _args)
    {
        // A first argument seeds Random so that spawns repeat from run to run. int.Parse throws if
        // that argument is not a whole number.
        if (_args.Length > 0)
        {
            Random.InitState(int.Parse(_args[0]));
        }
        // Scenes must be registered before LoadScene(0), because scenes are looked up by index in
        // registration order.
        Scenes.Register();
        SceneManager.LoadScene(0);
        // One frame runs Start on the new scripts before the first screen is printed.
        Engine.Frame();
        Print();
        string line;
        while ((line = System.Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
            int frames = 1;
            if (words.Length == 2 && words[0] == "wait")
            {
                // The wait is seconds times 60 frames, rounded, with a minimum of one. For
                // example, "wait 0.5" gives 30 frames and "wait 0" gives 1. The invariant culture
                // means "1.5" parses the same under any locale.
                frames = System.Math.Max(1, (int)System.Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) * 60f));
            }
            else if (words.Length == 1 && Commands.TryGetValue(words[0], out System.Action command))
            {
                command();
            }
            else
            {
                // Unknown or malformed lines print this help and skip both the frames and the
                // screen, so they add no screen to the output.
                System.Console.WriteLine("commands: play, menu, quit, left, right, up, wait S");
                continue;
            }
            // A quit returns before any frame or print, so the last screen printed is the one
            // shown before the quit.
            if (Application.quitRequested)
            {
                return;
            }
            for (int i = 0; i < frames; i++)
            {
                Engine.Frame();
            }
            Print();
        }
    }

    /// <summary>
    /// The screen: time, state, the shown panels' texts, the cars, the beams and any explosion.
    /// </summary>
    private static void Print()
    {
        // Every screen begins with "time ", which callers can split the output on.
        System.Console.WriteLine("time " + Number(Time.time) + "  state " + GameManager.Instance.gameState);
        // Only texts under active panels are found, so hidden panels print nothing. The bracketed
        // name is the text's parent, which is the panel.
        foreach (TextMeshProUGUI text in Object.FindObjectsOfType<TextMeshProUGUI>())
        {
            System.Console.WriteLine("  [" + text.transform.parent.gameObject.name + "] " + text.text);
        }
        // A car is marked steered only when it is the car field of the first Controller found.
        // Without a Controller no car is marked.
        Controller controller = Object.FindObjectsOfType<Controller>().FirstOrDefault();
        foreach (Car car in Object.FindObjectsOfType<Car>())
        {
            System.Console.WriteLine("  car x " + Number(car.transform.position.x) + " z " + Number(car.transform.position.z) + " timer " + car.textMeshTimer.text
                + (car.isParked ? " parked" : "") + (controller != null && controller.car == car ? " steered" : "") + (car.requireDoubleParking ? " double" : ""));
        }
        foreach (Beam beam in Object.FindObjectsOfType<Beam>())
        {
            // An Animator that has never been triggered has a null lastTrigger, which prints as
            // "none".
            System.Console.WriteLine("  beam " + (beam.GetComponent<Animator>().lastTrigger ?? "none"));
        }
        // Find matches only an active object named exactly "Explosion". The explosion prefab is
        // not live, so only a clone can appear here.
        GameObject explosion = GameObject.Find("Explosion");
        if (explosion != null)
        {
            System.Console.WriteLine("  explosion at x " + Number(explosion.transform.position.x) + " z " + Number(explosion.transform.position.z));
        }
    }

    private static string Number(float _value)
    {
        // For example, 5.9 prints as "5.90" and -9 prints as "-9.00", regardless of locale.
        return _value.ToString("0.00", CultureInfo.InvariantCulture);
    }
}
