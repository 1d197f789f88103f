/*
 * Animal creature type holding a localised name, attributes, a roaming area, sound groups, herd
 * sizing, what scares it and post-death timings.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class AnimalType : CreatureType {
	public GameLocalisation nameLocFile;
	public GameAttribute[] attributes;
	public Vector3 roamingArea;
	
	public string TranslatedName
	{
		get
		{
			// The enum value's name is the localisation key; the false argument is passed straight
			// to the I2 lookup.
			return I2.Loc.ScriptLocalization.Get(nameLocFile.ToString(), false);
		}
	}

	public bool FightBackByAttack = false;
	[SoundGroup]
	public string idleSound;
	[SoundGroup]
	public string walkSound;
	[SoundGroup]
	public string runSound;
	[SoundGroup]
	public string attackSound;
	[SoundGroup]
	public string getHitSound;
	public float leaderAreaMultiplier = 0.6f;
	/// <summary>
	/// By default a herd has 10 to 25 members.
	/// </summary>
	public int minHerdSize = 10;
	public int maxHerdSize = 25;
	public float herdDistance = 10;
	public bool scaredByBuildings = true;
	public bool scaredByHumans = true;
	[Tooltip("Despawntime after death (seconds)")]
	public float despawnDelay = 600;
	[Tooltip("Cholera after death (seconds)")]
	public float choleraDelay = 480;
}
