// Stand-in for FMOD Studio's event API: instances keep their state and play nothing.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    public struct _3D_ATTRIBUTES
    {
        public Vector3 position;
    }

    public class ParameterInstance
    {
        // host side
        public float value;

        public void setValue(float v)
        {
            value = v;
        }
    }

    public class EventInstance
    {
        // host side
        public string path;
        public bool isPlaying;
        public bool isReleased;
        public Vector3 position;

        // host side: each parameter the game asked for, by name
        public readonly Dictionary<string, ParameterInstance> parameters = new Dictionary<string, ParameterInstance>();

        public EventInstance(string path)
        {
            this.path = path;
        }

        public void start()
        {
            isPlaying = true;
        }

        public void stop(STOP_MODE mode)
        {
            // The mode is ignored and playback ends at once, unlike FMOD, where ALLOWFADEOUT lets
            // the event fade out first.
            isPlaying = false;
        }

        public void release()
        {
            isReleased = true;
        }

        public void getParameter(string name, out ParameterInstance parameter)
        {
            // Any name yields a parameter, made on first request; FMOD fails for a name the event
            // lacks.
            if (!parameters.TryGetValue(name, out parameter))
            {
                parameter = new ParameterInstance();
                parameters[name] = parameter;
            }
        }

        public void set3DAttributes(_3D_ATTRIBUTES attributes)
        {
            position = attributes.position;
        }

        // host side
        public float GetParameterValue(string name)
        {
            ParameterInstance parameter;
            return parameters.TryGetValue(name, out parameter) ? parameter.value : 0f;
        }
    }

    public static class UnityUtil
    {
        public static _3D_ATTRIBUTES to3DAttributes(GameObject go)
        {
            return to3DAttributes(go.transform.position);
        }

        public static _3D_ATTRIBUTES to3DAttributes(Vector3 position)
        {
            _3D_ATTRIBUTES attributes = new _3D_ATTRIBUTES();
            attributes.position = position;
            return attributes;
        }
    }
}
