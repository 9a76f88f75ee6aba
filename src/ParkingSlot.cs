/*
 * Decides whether a car may take this slot; a free nextSlot blocks it, so slots fill starting from
 * the end of the chain.
 */
using UnityEngine;

public class ParkingSlot : MonoBehaviour
{
    public bool occupied;
    public ParkingSlot nextSlot;

    void Update()
    {
    }

    public bool PickMe(bool _requireDouble)
    {
        if (occupied)
        {
            return false;
        }
        if (nextSlot != null && !nextSlot.occupied)
        {
            return false;
        }
        // A double-parking car is accepted only by a slot with no nextSlot.
        if (_requireDouble)
        {
            return nextSlot == null;
        }
        return true;
    }
}
