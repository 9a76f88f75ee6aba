/*
 * Lets the player steer one car at a time. When none is held, it takes the not-yet-parked,
 * unlaunched car with the highest z below 3 and overlays a slightly enlarged highlight copy of its
 * mesh. BtnLeft and BtnRight move a target lane between -5 and 5, and the car's x eases toward it.
 * BtnUp launches the car at double speed. Control is released on launch, when the car parks, or
 * once it passes z 3.
 */
using System.Linq;
using UnityEngine;

public class Controller : MonoBehaviour
{
    public Car car;
    private Vector3 _targetStartPos;
    private Vector3 _targetVector;
    private float _timer;
    private int _horizontal;
    public Material highlightMaterial;
    public GameObject highlightCar;
    public AudioSource sfxDrive;
    public AudioSource sfxMove;
    public float steerMoveDuration = 0.2f;
    private int _horizontalMax = 5;
    private int _horizontalMin = -5;
    public float damping = 10f;

    void Update()
    {
        if (GameManager.Instance.gameState != GameManager.GameState.Playing)
        {
            return;
        }
        if (car == null)
        {
            // Cars are visited from highest z down, and those at or beyond 3 are skipped, so the
            // first match is the lead car still inside the control zone.
            foreach (Car candidate in FindObjectsOfType<Car>().OrderByDescending(_car => _car.transform.position.z))
            {
                if (candidate.isParked || candidate.hasParked || candidate.launched)
                {
                    continue;
                }
                if (candidate.transform.position.z < 3f)
                {
                    car = candidate;
                    if (highlightCar != null)
                    {
                        // Only one highlight exists at a time; a released car keeps its highlight
                        // until the next car is selected.
                        Destroy(highlightCar);
                    }
                    highlightCar = new GameObject();
                    MeshRenderer meshRenderer = highlightCar.AddComponent<MeshRenderer>();
                    MeshFilter meshFilter = highlightCar.AddComponent<MeshFilter>();
                    meshFilter.sharedMesh = car.GetComponent<MeshFilter>().sharedMesh;
                    highlightCar.transform.SetParent(car.transform);
                    highlightCar.transform.localScale = new Vector3(1.05f, 1.05f, 1.05f);
                    highlightCar.transform.localPosition = Vector3.zero;
                    meshRenderer.sharedMaterial = highlightMaterial;
                    // The cast truncates toward zero, e.g. x 2.7 gives lane 2 and -2.7 gives lane
                    // -2.
                    _horizontal = (int)candidate.transform.position.x;
                    break;
                }
            }
        }
        if (car == null)
        {
            return;
        }
        if (car.isParked)
        {
            car = null;
            return;
        }
        if (Input.GetButtonDown("BtnLeft") && _horizontal > _horizontalMin)
        {
            _horizontal--;
            sfxMove.Play();
        }
        if (Input.GetButtonDown("BtnRight") && _horizontal < _horizontalMax)
        {
            _horizontal++;
            sfxMove.Play();
        }
        Vector3 position = car.transform.position;
        // Each frame covers a fraction Time.deltaTime * damping of the remaining gap. At 60 fps
        // with damping 10, that is about a sixth of the gap per frame.
        car.transform.position = new Vector3(Mathf.Lerp(position.x, _horizontal, Time.deltaTime * damping), position.y, position.z);
        if (Input.GetButtonDown("BtnUp"))
        {
            car.launched = true;
            car.SetSpeed(car.speed * 2f);
            // The car is snapped exactly onto the lane so it drives straight after launch, even if
            // easing was unfinished.
            car.transform.position = new Vector3(_horizontal, car.transform.position.y, car.transform.position.z);
            car = null;
            sfxDrive.Play();
        }
        else if (car.transform.position.z > 3f)
        {
            // A car that drifts past z 3 without being launched is released, and the next Update
            // picks a new one.
            car = null;
        }
    }
}
