/*
 * Keeps OVRTouchpad running across scenes. The object survives level loads, subscribes a touch
 * handler, calls OVRTouchpad.Update each frame and passes OnDisable through. The handler casts the
 * event arguments and switches on the touch type.
 */
using UnityEngine;

public sealed class OVRTouchpadHelper : MonoBehaviour
{
    // Awake
    void Awake()
    {
        // Without this, loading a scene would destroy the helper and the per-frame touchpad
        // updates would stop.
        DontDestroyOnLoad( gameObject );
    }

    // Use this for initialization
    void Start()
    {
        OVRTouchpad.TouchHandler += LocalTouchEventCallback;
    }

    // Update is called once per frame
    void Update()
    {
        OVRTouchpad.Update();
    }

    public void OnDisable()
    {
        OVRTouchpad.OnDisable();
    }

    void LocalTouchEventCallback(object sender, System.EventArgs args)
    {
        // The cast assumes every raised event carries OVRTouchpad.TouchArgs; any other argument
        // type would throw InvalidCastException.
        OVRTouchpad.TouchArgs touchArgs = (OVRTouchpad.TouchArgs)args;
        OVRTouchpad.TouchEvent touchEvent = touchArgs.TouchType;
        switch (touchEvent)
        {
            case OVRTouchpad.TouchEvent.SingleTap:
                break;
            case OVRTouchpad.TouchEvent.Left:
                break;
            case OVRTouchpad.TouchEvent.Right:
                break;
            case OVRTouchpad.TouchEvent.Up:
                break;
            case OVRTouchpad.TouchEvent.Down:
                break;
            default:
                break;
        }

    }
}
