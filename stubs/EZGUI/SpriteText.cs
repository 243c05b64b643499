// Stand-in for EZ GUI's SpriteText: a text label that keeps its text and border.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
    public Color borderColor;
    public float borderSize;

    // host side: readable
    public string Text { get; set; } = "";

    public void SetText(string text)
    {
        Text = text;
    }
}
