/*
 * Keeps credit sections, each a heading with a list of names, and builds the fixed, ordered list a
 * credits screen can show. GetGameCredits creates new objects on each call, so a caller may change
 * the returned list without affecting later calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameCredits
{
	/// <summary>
	/// Set only in the constructor and read through Title, while Names is a public field that
	/// callers can replace or edit.
	/// </summary>
	string title;
	public List<string> Names;

    public GameCredits(string _title, List<string> names)
	{
		title = _title;
		Names = names;
	}

	public string Title
	{
		get { return title; }
	}

	#region STATIC

	/// <summary>
	/// The order of the Add calls is the display order. Entries with an empty title and one empty
	/// name serve as blank spacer rows.
	/// </summary>
	public static List<GameCredits> GetGameCredits()
	{

		List<GameCredits> gameCreditList = new List<GameCredits>();

		gameCreditList.Add(new GameCredits(string.Empty, new List<string>{"--- DUSTOFF  Vietnam ---"}));
		gameCreditList.Add(new GameCredits(string.Empty, new List<string>{string.Empty}));
		gameCreditList.Add(new GameCredits("Developed by", new List<string>{"EXAMPLE-STUDIO Ltd."}));
        gameCreditList.Add(new GameCredits("Original Idea By", new List<string> { "Alan Reed" }));
        gameCreditList.Add(new GameCredits("Design", new List<string> { "Alan Reed", "Brian Cole", "Chris Dunn"}));
		gameCreditList.Add(new GameCredits("Development", new List<string> { "Chris Dunn", "David Ford", "Evan Grant", "Frank Hale", "George Irwin", "Brian Cole" }));
        gameCreditList.Add(new GameCredits("Environment Art", new List<string> { "Henry Jones", "Chris Dunn", "Ian Keller", "Jack Lowe"}));
		gameCreditList.Add(new GameCredits("SFX", new List<string>{"Kevin Mills"}));
		gameCreditList.Add(new GameCredits("QA", new List<string> { "Leo Nash", "Mark Owens", "Neil Price", "Oscar Quinn", "Paul Rhodes", "Quentin Shaw", "Ryan Tate" }));
        gameCreditList.Add(new GameCredits("Special Thanks", new List<string> { "Sarah Underwood", "Tom Vance", "Victor Wells" }));
        // The name holds a line break, so this one entry carries two lines of text.
        gameCreditList.Add(new GameCredits("Audio engine", new List<string> { "FMOD Studio\nby Firelight Technologies" }));

		gameCreditList.Add(new GameCredits(string.Empty, new List<string>{string.Empty}));
		gameCreditList.Add(new GameCredits(string.Empty, new List<string>{string.Empty}));
		gameCreditList.Add(new GameCredits(string.Empty, new List<string>{string.Empty}));
		gameCreditList.Add(new GameCredits(string.Empty, new List<string>{string.Empty}));

        gameCreditList.Add(new GameCredits(string.Empty, new List<string> { "Copyright © 2014 Example Studio Ltd. All rights reserved." }));

        return gameCreditList;	
	}

	#endregion

}
