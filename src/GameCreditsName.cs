/*
 * Credits list row that stores one name and shows it in its label.
 */
using UnityEngine;

public class GameCreditsName : MonoBehaviour
{
	public SpriteText lbl_name;

	string _name;
		
	public void Init(string name)
	{_name = name;
		
		InitLabels();
	}
	
	void InitLabels()
	{lbl_name.Text = _name;
	}
}
