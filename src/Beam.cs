/*
 * Toggles the Animator between its Open and Close triggers every delay seconds, with the first
 * toggle firing Open; isOpen records which trigger fired last.
 */
using UnityEngine;

public class Beam : MonoBehaviour
{
    private Animator  _animator;
    private bool isOpen;
    private float _timer;
    public float delay = 30f;
    
    void Start()
    {
        _animator = gameObject.GetComponent<Animator>();
        _timer = Time.time;
    }

    void Update()
    {
        // With the default delay of 30, the first Open fires just over 30 seconds after Start, and
        // each later toggle comes 30 seconds after the one before.
        if(Time.time > _timer + delay)
        {
            if(isOpen)
            {
                Close();
            }
            else
            {
                Open();
            }
            _timer = Time.time;
        }
    }

    private void Open()
    {
        _animator.SetTrigger("Open");
        isOpen = true;
    }

    private void Close()
    {
        _animator.SetTrigger("Close");
        isOpen = false;
    }
}
