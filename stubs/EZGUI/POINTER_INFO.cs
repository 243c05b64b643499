// Stand-in for EZ GUI's pointer event and input delegate.
public struct POINTER_INFO
{
    public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, RELEASE_OUTSIDE, DRAG }

    public INPUT_EVENT evt;
    public object targetObj;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);
