using UnityEngine;

/// <summary>
/// Debug frame simple tool. Attach this to a GameObject and see what can you see on the Editor
/// 
/// It wil draw a rectangle in the Scene view.
/// </summary>
public class DebugFrame : MonoBehaviour {
	
	public Color color;
	public float w, h;
	
	/// <summary>
	/// Corners are in world space around the origin, not this object's position; w and h are
	/// half-width and half-height.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = color;
		Vector3 t = new Vector3(-w, -h, 0f);	
		Vector3 t2 = new Vector3(w, -h, 0f);	
		Vector3 t3 = new Vector3(w, h, 0f);	
		Vector3 t4 = new Vector3(-w, h, 0f);
		Gizmos.DrawSphere( t, 10f );
		Gizmos.DrawSphere( t2, 10f );
		Gizmos.DrawSphere( t4, 10f );
		Gizmos.DrawSphere( t3, 10f );
		
		Gizmos.DrawLine( t, t2 );
		Gizmos.DrawLine( t2, t3 );
		Gizmos.DrawLine( t3, t4 );
		Gizmos.DrawLine( t4, t );
	}
}
