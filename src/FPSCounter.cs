/*
 * Counts frames over windows of about interval seconds and shows the rate as an on-screen label
 * that stays across scene loads.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
    int frames;
    float fps;
    public float interval = .2f;
    /// <summary>
    /// Starting at float.MaxValue makes the first Update close a window at once, so the first
    /// reading is near zero.
    /// </summary>
    float time = float.MaxValue;

    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    void Update()
    {
        frames++;    
        time += Time.deltaTime;
        if (time > interval)
        {    
            fps = frames / time;
            time = 0;
            frames = 0;
        }
    }


void OnGUI()
    {        
        GUILayout.Label("FPS: " + fps);
    }
}
