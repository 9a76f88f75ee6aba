/*
 * Drives a car along local forward at _currentSpeed, parks it once in a nearby free slot that
 * accepts it, and holds it there for parkDuration seconds. While parked, it counts down on
 * textMeshTimer and adds to the shared score. Afterwards it drives on and never parks again. Any
 * trigger contact during Playing spawns Explosion and ends the game.
 */
using TMPro;
using UnityEngine;

public class Car : MonoBehaviour
{
    public TextMeshPro textMeshTimer;
    public bool isParked;
    public bool launched;
    private ParkingSlot[] _parkingSlots;
    private float _timer;
    public float speed = 1f;
    public float parkDuration = 3f;
    public Vector3 timerOffset = new Vector3(0f, 0.8f, 0f);
    public bool hasParked;
    private float _currentSpeed;
    private ParkingSlot _parkingSlot;
    public GameObject Explosion;
    public bool requireDoubleParking;
    private int _prevTime;

    void Start()
    {
        _parkingSlots = FindObjectsOfType<ParkingSlot>();
        _currentSpeed = speed;
    }

    /// <summary>
    /// Contacts outside Playing are ignored, so after the switch to GameOver further collisions do
    /// nothing.
    /// </summary>
    void OnTriggerEnter(Collider _other)
    {
        if(GameManager.Instance.gameState != GameManager.GameState.Playing)
        {
            return;
        }
        Instantiate(Explosion, transform.position, Quaternion.identity);
        GameManager.Instance.SwitchState(GameManager.GameState.GameOver);
    }

    /// <summary>
    /// Both fields are set so a moving car changes pace at once, and a car leaving a slot later
    /// resumes at this new speed rather than the original one.
    /// </summary>
    public void SetSpeed(float _newSpeed)
    {
        speed = _newSpeed;
        _currentSpeed = speed;
    }

    void Update()
    {
        // This runs before the state check, so cars past z 7 are removed even outside Playing.
        if (transform.position.z > 7f)
        {
            Destroy(gameObject);
            return;
        }
        if(GameManager.Instance.gameState != GameManager.GameState.Playing)
        {
            return;
        }
        if (!isParked)
        {
            transform.Translate(Vector3.forward * _currentSpeed * Time.deltaTime);
            if (!hasParked)
            {
                foreach (ParkingSlot parkingSlot in _parkingSlots)
                {
                    // Slots are searched only while moving and before the first park, and the car
                    // must pass within 0.2 units of a slot's position.
                    if (!parkingSlot.occupied && Vector3.Distance(transform.position, parkingSlot.transform.position) < 0.2f)
                    {
                        if (parkingSlot.PickMe(requireDoubleParking))
                        {
                            _parkingSlot = parkingSlot;
                            parkingSlot.occupied = true;
                            _timer = Time.time;
                            isParked = true;
                            _currentSpeed = 0f;
                        }
                    }
                }
                // Before parking, the full duration is shown, formatted with no decimals.
                textMeshTimer.text = parkDuration.ToString("0");
            }
        }
        else
        {
            if (Time.time > _timer + parkDuration)
            {
                isParked = false;
                hasParked = true;
                _parkingSlot.occupied = false;
                _currentSpeed = speed;
                textMeshTimer.text = string.Empty;
            }
            else
            {
                // The countdown is rounded for display, e.g. 3 - 1.2 = 1.8 shows "2".
                textMeshTimer.text = (parkDuration - (Time.time - _timer)).ToString("0");
                // Score rises each time the rounded elapsed time changes, roughly half a second
                // into each second. With parkDuration 3 that is about three steps, giving 3
                // points, or 6 when double parking.
                if(_prevTime != Mathf.RoundToInt(Time.time - _timer))
                {
                    _prevTime = Mathf.RoundToInt(Time.time - _timer);
                    if(requireDoubleParking)
                    {
                        GameManager.Instance.score += 2;
                    }
                    else
                    {
                        ++GameManager.Instance.score;
                    }
                }
            }
        }
    }
}
