/*
 * While Playing, spawns a random car prefab every 60 / carsPerMinute seconds, which is 15 seconds
 * at the default 4. Each car gets a random lane at z -9, a timer text child, and a random
 * parkDuration.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    public List<GameObject> carsToSpawn;
    public GameObject timerGameObject;
    public List<int> parkDurations;
    private float _timer;
    public float carsPerMinute = 4f;

    void Start()
    {
    }

    void Update()
    {
        if (GameManager.Instance.gameState != GameManager.GameState.Playing)
        {
            return;
        }
        // _timer starts at 0, so the first spawn comes as soon as Time.time exceeds one interval,
        // which may be immediately after play begins.
        if (Time.time > _timer + 60f / carsPerMinute)
        {
            Spawn();
        }
    }

    private void Spawn()
    {
        _timer = Time.time;
        GameObject prefab = carsToSpawn[Random.Range(0, carsToSpawn.Count)];
        // The int Range excludes 6, so each lane from -5 through 5 is equally likely.
        Vector3 spawnPosition = new Vector3(Random.Range(-5, 6), 0f, -9f);
        GameObject carObject = Instantiate(prefab, spawnPosition, Quaternion.identity);
        Car car = carObject.GetComponent<Car>();
        // The timer is parented to the car so it follows it, raised by the car's timerOffset.
        GameObject timer = Instantiate(timerGameObject, carObject.transform);
        timer.transform.localPosition = Vector3.zero + car.timerOffset;
        car.textMeshTimer = timer.GetComponent<TextMeshPro>();
        car.parkDuration = parkDurations[Random.Range(0, parkDurations.Count)];
    }
}
