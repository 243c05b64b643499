// Stand-in for FMOD Studio's Unity system object: makes event instances and keeps them.
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

public class FMOD_StudioSystem
{
    private static FMOD_StudioSystem _instance;

    public static FMOD_StudioSystem instance
    {
        get
        {
            if (_instance == null)
                _instance = new FMOD_StudioSystem();
            return _instance;
        }
    }

    // host side
    public List<EventInstance> Instances = new List<EventInstance>();

    public EventInstance GetEvent(string path)
    {
        EventInstance e = new EventInstance(path);
        // Each instance, released one-shots included, stays in this list until Reset.
        Instances.Add(e);
        return e;
    }

    public EventInstance PlayOneShot(string path, Vector3 position)
    {
        EventInstance e = GetEvent(path);
        e.set3DAttributes(UnityUtil.to3DAttributes(position));
        e.start();
        e.release();
        return e;
    }

    // host side
    public static void Reset()
    {
        _instance = null;
    }
}
