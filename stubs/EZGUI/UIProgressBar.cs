// Stand-in for EZ GUI's UIProgressBar: a bar that keeps its value.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    // host side: readable
    public float Value { get; set; }
}
