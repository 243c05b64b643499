/*
 * Credits list row that stores a section title and shows it in its label.
 */
using UnityEngine;

public class GameCreditsTitle : MonoBehaviour
{
	public SpriteText lbl_title;

	string title;
		
	public void Init(string title_)
	{title = title_;
		
		InitLabels();
	}
	
	void InitLabels()
	{lbl_title.Text = title;
	}
}
