/*
 * Folder names, wrapped in slashes, for maps, saves and generator data.
 */
using UnityEngine;


public class Constants
{ 
	
	/* data folders */
	public const string MAP_FOLDER = "/Maps/";
	public const string SAVE_FOLDER = "/SaveGames/";
	public const string GENERATOR_FOLDER = "/GeneratorData/";
}
