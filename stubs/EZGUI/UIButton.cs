// Stand-in for EZ GUI's UIButton: a button that hands pointer events to its input delegate.
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }

    private EZInputDelegate inputDelegate;

    // host side
    public CONTROL_STATE controlState { get; private set; }

    public bool IsReleaseEnabled
    {
        get { return controlState != CONTROL_STATE.DISABLED; }
    }

    public void SetInputDelegate(EZInputDelegate del)
    {
        inputDelegate = del;
    }

    public void SetControlState(CONTROL_STATE state)
    {
        controlState = state;
    }

    // host side: a release on this button, handed over even while DISABLED
    public void Tap()
    {
        POINTER_INFO ptr = new POINTER_INFO();
        ptr.evt = POINTER_INFO.INPUT_EVENT.RELEASE;
        ptr.targetObj = this;
        if (inputDelegate != null)
            inputDelegate(ref ptr);
    }
}
