/*
 * Destroys this object on slow devices, or on fast ones when isRewerse is set.
 */
using UnityEngine;

public class DestroyOnSlowDevice : MonoBehaviour
{
    public bool isRewerse;

	private void Start()
	{
        if (CGame.IsSlowDevice() && !isRewerse)
		{
			Destroy(gameObject);
            return;
        }

        if (!CGame.IsSlowDevice() && isRewerse)
        {
            Destroy(gameObject);
            return;
        }
	}
}
