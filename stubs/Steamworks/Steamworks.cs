// Stand-in for Steamworks.NET (Steamworks): no Steam client runs, so the API never initializes and every query answers "none".
using System.Text;

namespace Steamworks
{
	public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);

	public enum EResult
	{
		k_EResultOK = 1,
		k_EResultInvalidParam = 8
	}

	public enum EBeginAuthSessionResult
	{
		k_EBeginAuthSessionResultInvalidTicket = 1
	}

	public enum EUserHasLicenseForAppResult
	{
		k_EUserHasLicenseResultHasLicense = 0,
		k_EUserHasLicenseResultDoesNotHaveLicense = 1
	}

	public struct AppId_t
	{
		public uint m_AppId;

		public AppId_t(uint value)
		{
			m_AppId = value;
		}

		public static explicit operator AppId_t(uint value)
		{
			return new AppId_t(value);
		}
	}

	public struct CSteamID
	{
		public ulong m_SteamID;

		public static readonly CSteamID Nil = new CSteamID();

		public override string ToString()
		{
			return m_SteamID.ToString();
		}
	}

	public struct CGameID
	{
		public ulong m_GameID;

		public CGameID(AppId_t appId)
		{
			m_GameID = appId.m_AppId & 0xFFFFFFu;
		}

		public static explicit operator ulong(CGameID id)
		{
			return id.m_GameID;
		}
	}

	public struct HAuthTicket
	{
		public uint m_HAuthTicket;

		public static readonly HAuthTicket Invalid = new HAuthTicket();

		public static bool operator ==(HAuthTicket a, HAuthTicket b)
		{
			return a.m_HAuthTicket == b.m_HAuthTicket;
		}

		public static bool operator !=(HAuthTicket a, HAuthTicket b)
		{
			return a.m_HAuthTicket != b.m_HAuthTicket;
		}

		public override bool Equals(object other)
		{
			return other is HAuthTicket && ((HAuthTicket)other).m_HAuthTicket == m_HAuthTicket;
		}

		public override int GetHashCode()
		{
			return m_HAuthTicket.GetHashCode();
		}

		public override string ToString()
		{
			return m_HAuthTicket.ToString();
		}
	}

	public struct UserStatsReceived_t
	{
		public ulong m_nGameID;

		public EResult m_eResult;
	}

	public struct UserStatsStored_t
	{
		public ulong m_nGameID;

		public EResult m_eResult;
	}

	public struct UserAchievementStored_t
	{
		public ulong m_nGameID;

		public string m_rgchAchievementName;

		public uint m_nCurProgress;

		public uint m_nMaxProgress;
	}

	/// <summary>
	/// A registration for a Steam callback. With no client, nothing is ever dispatched.
	/// </summary>
	public class Callback<T> where T : struct
	{
		public delegate void DispatchDelegate(T param);

		public static Callback<T> Create(DispatchDelegate func)
		{
			return new Callback<T>();
		}
	}

	public static class Packsize
	{
		public static bool Test()
		{
			return true;
		}
	}

	public static class DllCheck
	{
		public static bool Test()
		{
			return true;
		}
	}

	public static class SteamAPI
	{
		public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
		{
			return false;
		}

		public static bool Init()
		{
			return false;
		}

		public static void Shutdown()
		{
		}

		public static void RunCallbacks()
		{
		}
	}

	public static class SteamClient
	{
		public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction)
		{
		}
	}

	public static class SteamUtils
	{
		public static AppId_t GetAppID()
		{
			return new AppId_t(0u);
		}
	}

	public static class SteamUser
	{
		public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
		{
			pcbTicket = 0u;
			return HAuthTicket.Invalid;
		}

		public static EBeginAuthSessionResult BeginAuthSession(byte[] pAuthTicket, int cbAuthTicket, CSteamID steamID)
		{
			return EBeginAuthSessionResult.k_EBeginAuthSessionResultInvalidTicket;
		}

		public static CSteamID GetSteamID()
		{
			return CSteamID.Nil;
		}

		public static EUserHasLicenseForAppResult UserHasLicenseForApp(CSteamID steamID, AppId_t appID)
		{
			return EUserHasLicenseForAppResult.k_EUserHasLicenseResultDoesNotHaveLicense;
		}

		public static void EndAuthSession(CSteamID steamID)
		{
		}
	}

	/// <summary>
	/// Stats and achievements: nothing is stored, every request fails and every read gives the default.
	/// </summary>
	public static class SteamUserStats
	{
		public static bool RequestCurrentStats()
		{
			return false;
		}

		public static bool StoreStats()
		{
			return false;
		}

		public static bool ResetAllStats(bool bAchievementsToo)
		{
			return false;
		}

		public static bool SetStat(string pchName, int nData)
		{
			return false;
		}

		public static bool GetStat(string pchName, out int pData)
		{
			pData = 0;
			return false;
		}

		public static bool SetAchievement(string pchName)
		{
			return false;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = false;
			return false;
		}

		public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
		{
			return string.Empty;
		}
	}
}
