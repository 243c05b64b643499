// Stand-in for EZ GUI's PackedSprite: a sprite with nothing to draw.
using UnityEngine;

public class PackedSprite : MonoBehaviour
{
}
