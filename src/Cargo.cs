/*
 * Caches its transform and sizes the attached LineRenderer to one vertex per rope transform plus
 * one, so three ropes give four vertices.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Chains Stack
/// http://forum.unity3d.com/threads/133173-Rope-virtual-bridge?p=2136218&viewfull=1#post2136218
/// </summary>
public class Cargo : MonoBehaviour
{
    public Transform[] ropes;

    LineRenderer lR;
    Transform tr;
	
    void Start()
    {
        tr = transform;
        lR = gameObject.GetComponent<LineRenderer> ();
        lR.SetVertexCount (ropes.Length + 1);
    }

    void Connect(Transform t)
    {
        
    }
}
