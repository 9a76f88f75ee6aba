// The host's part: builds in code what the game's two scenes hold (no .unity or .prefab files).
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene 0 is the menu with the GameManager and the Canvas; scene 1 is the level.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The order of Add sets the indices: Menu becomes 0 and Level becomes 1.
    /// </summary>
    public static void Register()
    {
        SceneManager.scenes.Add(Menu);
        SceneManager.scenes.Add(Level);
    }

    /// <summary>
    /// The panels are children of the Canvas, so each panel's active flag decides whether its texts
    /// are found and printed.
    /// </summary>
    private static void Menu()
    {
        GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
        // The sound object is named "menu", so playing it prints "sound: menu".
        manager.sfxMenu = Child("menu", manager.transform).AddComponent<AudioSource>();
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<DontDestroy>();
        manager.panelMenu = Child("Menu", canvas.transform);
        manager.panelHUD = Child("HUD", canvas.transform);
        manager.panelGameOver = Child("GameOver", canvas.transform);
        // Both the HUD and GameOver panels hold a child named "score". Print shows the panel's
        // name, not the text's, so the two are told apart by their panel.
        manager.highscoreText = Child("highscore", manager.panelMenu.transform).AddComponent<TextMeshProUGUI>();
        manager.scoreText = Child("score", manager.panelHUD.transform).AddComponent<TextMeshProUGUI>();
        manager.gameoverScoreText = Child("score", manager.panelGameOver.transform).AddComponent<TextMeshProUGUI>();
        manager.gameoverHighscoreText = Child("highscore", manager.panelGameOver.transform).AddComponent<TextMeshProUGUI>();
    }

    private static void Level()
    {
        // Level runs inside Engine.Build, so every component made here waits for its Awake until
        // the builder finishes. Objects marked by Prefab are skipped then and never wake. Only
        // their clones do.
        GameObject explosion = Engine.Prefab(new GameObject("Explosion"));
        GameObject timer = new GameObject("Timer");
        timer.AddComponent<TextMeshPro>();
        Spawner spawner = new GameObject("Spawner").AddComponent<Spawner>();
        // The two car kinds differ only in name and requireDoubleParking. DoubleCar has it set.
        spawner.carsToSpawn = new List<GameObject> { CarPrefab("Car", false, explosion), CarPrefab("DoubleCar", true, explosion) };
        // The Timer is marked as a prefab after its TextMeshPro is added, so that component leaves
        // the live list and only Spawner's clones of it are found.
        spawner.timerGameObject = Engine.Prefab(timer);
        spawner.parkDurations = new List<int> { 5, 10, 20 };
        Controller controller = new GameObject("Controller").AddComponent<Controller>();
        controller.highlightMaterial = new Material();
        controller.sfxDrive = Child("drive", controller.transform).AddComponent<AudioSource>();
        controller.sfxMove = Child("move", controller.transform).AddComponent<AudioSource>();
        ParkingLot lot = new GameObject("ParkingLot").AddComponent<ParkingLot>();
        // There are eleven lanes, x from -5 to 5, stored at index lane + 5. For example, lane -5
        // goes to index 0 and lane 5 to index 10.
        lot.parkingSlotsRow1 = new ParkingSlot[11];
        lot.parkingSlotsRow2 = new ParkingSlot[11];
        for (int lane = -5; lane <= 5; lane++)
        {
            ParkingSlot front = lot.parkingSlotsRow1[lane + 5] = Slot(lot, lane, 4f);
            // Each lane forms a chain of two slots: the front slot at z 4 points its nextSlot at
            // the back slot at z 6.
            front.nextSlot = lot.parkingSlotsRow2[lane + 5] = Slot(lot, lane, 6f);
        }
        GameObject beam = new GameObject("Beam");
        beam.AddComponent<Animator>();
        // Print reports this object's Animator lastTrigger as the beam state.
        beam.AddComponent<Beam>();
    }

    /// <summary>
    /// A car 0.8 wide (lanes are 1 apart) and 1.6 long (slot rows are 2 apart).
    /// </summary>
    private static GameObject CarPrefab(string _name, bool _requireDoubleParking, GameObject _explosion)
    {
        GameObject car = new GameObject(_name);
        car.AddComponent<MeshFilter>().sharedMesh = new Mesh();
        // At 0.8 wide, cars in neighbouring lanes never overlap: |dx| times 2 is 2, which is not
        // below 1.6. At 1.6 long, cars in the two slots of one lane also miss: 2 times 2 is 4,
        // which is not below 3.2.
        car.AddComponent<Collider>().size = new Vector3(0.8f, 1f, 1.6f);
        Car script = car.AddComponent<Car>();
        script.Explosion = _explosion;
        script.requireDoubleParking = _requireDoubleParking;
        // Prefab is called last so that every component added above is already attached when it
        // leaves the live list.
        return Engine.Prefab(car);
    }

    private static ParkingSlot Slot(ParkingLot _lot, int _lane, float _z)
    {
        GameObject slot = Child("Slot", _lot.transform);
        // The ParkingLot sits at the origin, so this world position equals the slot's local
        // position.
        slot.transform.position = new Vector3(_lane, 0f, _z);
        return slot.AddComponent<ParkingSlot>();
    }

    private static GameObject Child(string _name, Transform _parent)
    {
        GameObject child = new GameObject(_name);
        child.transform.SetParent(_parent);
        return child;
    }
}
