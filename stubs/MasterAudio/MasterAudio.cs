// Stand-in for DarkTonic Master Audio (DarkTonic.MasterAudio): no audio device, so nothing plays; volumes and bus settings are held.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	// Marks a string field as the name of a sound group.
	public class SoundGroupAttribute : PropertyAttribute
	{
	}

	// What a play call did: here always that nothing played, with the silent variation that stood
	// for the sound, whose settings the callers adjust.
	public class PlaySoundResult
	{
		public SoundGroupVariation ActingVariation;
	}

	public class SoundGroupVariation : MonoBehaviour
	{
		public VariationAudio VarAudio = new VariationAudio();

		/// <summary>
		/// The fadeTime argument is ignored and the volume is set at once, whereas Master Audio
		/// fades it over fadeTime seconds.
		/// </summary>
		public void FadeToVolume(float newVolume, float fadeTime)
		{
			VarAudio.volume = newVolume;
		}
	}

	// The settings of a variation's audio source that the callers use (the Unity stand-in has no
	// AudioSource).
	public class VariationAudio
	{
		public float volume = 1f;
		public float spatialBlend = 1f;
	}

	public class GroupBus
	{
		public float volume = 1f;
		public float pitch = 1f;
		public bool isPaused;
	}

	public class PlaylistController : MonoBehaviour
	{
		public float _playlistVolume = 1f;

		public float PlaylistVolume
		{
			get { return _playlistVolume; }
			set { _playlistVolume = value; }
		}
	}

	public static class MasterAudio
	{
		public static float MasterVolumeLevel = 1f;
		public static float PlaylistMasterVolume = 1f;
		static readonly Dictionary<string, GroupBus> s_Buses = new Dictionary<string, GroupBus>();

		static SoundGroupVariation s_Silent;

		static PlaySoundResult Silent()
		{
			if (s_Silent == null)
			{
				s_Silent = new GameObject("Silent variation").AddComponent<SoundGroupVariation>();
			}
			return new PlaySoundResult { ActingVariation = s_Silent };
		}

		public static PlaySoundResult PlaySound(string sType)
		{
			return Silent();
		}

		public static bool PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f)
		{
			return false;
		}

		public static PlaySoundResult PlaySound3DAtTransform(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, bool isChaining = false, bool isSingleSubscribedPlay = false)
		{
			return Silent();
		}

		public static bool PlaySound3DAtTransformAndForget(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
		{
			return false;
		}

		public static bool PlaySound3DAtVector3AndForget(string sType, Vector3 sourcePosition)
		{
			return false;
		}

		public static PlaySoundResult PlaySound3DFollowTransform(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, bool isChaining = false, bool isSingleSubscribedPlay = false)
		{
			return Silent();
		}

		public static bool PlaySound3DFollowTransformAndForget(string sType, Transform sourceTrans)
		{
			return false;
		}

		public static bool IsSoundGroupPlaying(string sType)
		{
			return false;
		}

		public static bool IsTransformPlayingSoundGroup(string sType, Transform sourceTrans)
		{
			return false;
		}

		public static void StopSoundGroupOfTransform(Transform sourceTrans, string sType)
		{
		}

		public static void FadeOutSoundGroupOfTransform(Transform sourceTrans, string sType, float fadeTime)
		{
		}

		public static void StopAllOfSound(string sType)
		{
		}

		public static void StopAllSoundsOfTransform(Transform sourceTrans)
		{
		}

		public static void StopMixer()
		{
		}

		// A bus named for the first time is made with full volume.
		public static GroupBus GrabBusByName(string busName)
		{
			GroupBus bus;
			if (!s_Buses.TryGetValue(busName, out bus))
			{
				bus = new GroupBus();
				s_Buses.Add(busName, bus);
			}
			return bus;
		}

		/// <summary>
		/// Muting does nothing in this stub, and this GroupBus keeps no mute flag, so the bus reads
		/// the same afterwards, whereas Master Audio mutes the named bus.
		/// </summary>
		public static void MuteBus(string busName)
		{
		}

		/// <summary>
		/// Unmuting likewise changes nothing here, and startPlaylistIfMatch is ignored.
		/// </summary>
		public static void UnmuteBus(string busName, bool startPlaylistIfMatch = false)
		{
		}

		public static void PauseBus(string busName)
		{
			GrabBusByName(busName).isPaused = true;
		}

		public static void UnpauseBus(string busName)
		{
			GrabBusByName(busName).isPaused = false;
		}

		public static void ChangeBusPitch(string busName, float pitch)
		{
			GrabBusByName(busName).pitch = pitch;
		}

		/// <summary>
		/// No playlist starts, and no PlaylistController is looked up by the given name.
		/// </summary>
		public static void StartPlaylist(string playlistControllerName, string playlistName)
		{
		}

		public static void StopPlaylist(string playlistControllerName)
		{
		}

		public static void PausePlaylist(string playlistControllerName)
		{
		}

		public static void UnpausePlaylist(string playlistControllerName)
		{
		}
	}
}
