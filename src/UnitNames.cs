/*
 * Holds a shared, untyped list of unit names that Init rebuilds from a fixed set of literal names
 * each time it is called.
 */
using UnityEngine;
using System.Collections;

public class UnitNames
{
	public static ArrayList randomNames=new ArrayList();

	/// <summary>
	/// Replaces the list with a new empty one rather than clearing it, so code still holding the
	/// old list reference keeps its old contents.
	/// </summary>
	public static void tryReset(){
		randomNames=new ArrayList();
	}
	
	public static void Init()
	{
		// Because the list is reset first, repeated Init calls refill it rather than appending
		// duplicates.
		tryReset();
		if(randomNames.Count>0)
			return;
		
		randomNames.Add("Jamie");
		randomNames.Add("Derek");
		randomNames.Add("Gerald");
		randomNames.Add("Minotro");
		randomNames.Add("Calden");
		randomNames.Add("Ashton");
		randomNames.Add("Bolrock");
		randomNames.Add("Colt");
		randomNames.Add("Duran");
		randomNames.Add("Eckard");
		randomNames.Add("Dryden");
		randomNames.Add("Ethan");
		randomNames.Add("Gordin");
		randomNames.Add("Hasten");
		randomNames.Add("Hunter");
		randomNames.Add("Linwood");
		randomNames.Add("Landon");
		randomNames.Add("Millard");
		randomNames.Add("Milton");
		randomNames.Add("Nelson");
		randomNames.Add("Norton");
		randomNames.Add("Oswald");
		randomNames.Add("Oakley");
		randomNames.Add("Palmer");
		randomNames.Add("Pell");
		randomNames.Add("Raleigh");
		randomNames.Add("Ripley");
		randomNames.Add("Rutherford");
		randomNames.Add("Sherwood");
		randomNames.Add("Shaw");
		randomNames.Add("Telford");
		randomNames.Add("Thatcher");
		randomNames.Add("Ward");
		randomNames.Add("Freya");
		randomNames.Add("Fenton");
		randomNames.Add("Barton");
		randomNames.Add("Blaire");
	}
}
