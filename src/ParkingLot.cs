/*
 * Holds two inspector-assigned rows of parking slots, with no runtime behavior.
 */
using UnityEngine;

public class ParkingLot : MonoBehaviour
{
    public ParkingSlot[] parkingSlotsRow1;
    public ParkingSlot[] parkingSlotsRow2;

    void Start()
    {
    }

    void Update()
    {
    }
}
