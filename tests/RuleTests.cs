/*
 * Checks single rules of the game's scripts directly in the test process, on scenes built by the
 * host's Scenes. The static constructor points the config folder at a temporary directory, loads
 * the menu and runs a frame once, before any test runs. Tests then call scripts, move objects and
 * step frames with Frames, reading the results from fields.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Probe has no instance in any scene, so Singleton&lt;Probe&gt; has to create one.
/// </summary>
public class Probe : MonoBehaviour
{
}

/// <summary>
/// The rules that the jobs rest on, in this process on the host's scenes; they share the engine's
/// static state, so they run one after another.
/// </summary>
public class RuleTests
{
    static RuleTests()
    {
        // The variable must be set before any PlayerPrefs call, so that stored values go to a
        // temporary folder.
        System.Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory().FullName);
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    /// <summary>
    /// This runs whole frames until Time.time reaches the end, so any positive length runs at least
    /// one frame.
    /// </summary>
    private static void Frames(float _seconds)
    {
        for (float end = Time.time + _seconds; Time.time < end;)
        {
            Engine.Frame();
        }
    }

    [Fact]
    public void SlotIsPickedOnlyWhenTheNextIsTakenAndForDoubleParkingOnlyAtTheChainsEnd()
    {
        // These are created outside Engine.Build, so their Awake runs at once.
        ParkingSlot back = new GameObject().AddComponent<ParkingSlot>();
        ParkingSlot front = new GameObject().AddComponent<ParkingSlot>();
        front.nextSlot = back;
        Assert.False(front.PickMe(false));
        Assert.True(back.PickMe(true));
        back.occupied = true;
        Assert.False(back.PickMe(false));
        Assert.True(front.PickMe(false));
        Assert.False(front.PickMe(true));
    }

    [Fact]
    public void CarParksOnceAndIsRemovedPastZ7EvenOutsidePlaying()
    {
        GameManager.Instance.Play();
        // Waits at most 1000 frames for the Spawner's first car.
        for (int frame = 0; frame < 1000 && Object.FindObjectsOfType<Car>().Length == 0; frame++)
        {
            Engine.Frame();
        }
        Car car = Object.FindObjectsOfType<Car>()[0];
        car.parkDuration = 1f;
        // Places the car at z 5.9, just short of the back row of slots at z 6.
        car.transform.position = new Vector3(car.transform.position.x, 0f, 5.9f);
        Frames(0.1f);
        Assert.True(car.isParked);
        Frames(1.1f);
        Assert.False(car.isParked);
        GameManager.Instance.Menu();
        // Moves the car past z 7 after leaving Playing. The test expects the car to be removed
        // there anyway.
        car.transform.position = new Vector3(0f, 0f, 7.1f);
        Frames(0.01f);
        Assert.Empty(Object.FindObjectsOfType<Car>());
    }

    [Fact]
    public void BestIsNotStoredWhenNotBeaten()
    {
        // The stored best of 5 beats the score of 3, so the game-over highscore text should show
        // 5.
        PlayerPrefs.SetInt("highscore", 5);
        GameManager.Instance.score = 3;
        GameManager.Instance.SwitchState(GameManager.GameState.GameOver);
        Assert.Equal("HIGHSCORE: $5", GameManager.Instance.gameoverHighscoreText.text);
    }

    [Fact]
    public void SingletonFindsTheScenesInstanceOrMakesOneThatOutlivesLoads()
    {
        Assert.Same(Object.FindObjectOfType(typeof(GameManager)), GameManager.Instance);
        Probe probe = Singleton<Probe>.Instance;
        Assert.Equal("(singleton) Probe", probe.gameObject.name);
        GameManager.Instance.Play();
        // The same probe must still be found after Play.
        Assert.Same(probe, Object.FindObjectOfType(typeof(Probe)));
    }
}
