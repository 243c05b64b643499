// Stand-in for EZ GUI's UIListItemContainer: an item of a scroll list, with its height.
using UnityEngine;

public class UIListItemContainer : MonoBehaviour
{
    public float height = 40f;
}
