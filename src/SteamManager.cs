/*
 * Owns the Steam API lifetime: the first instance initializes Steam in Awake, installs a warning
 * hook and runs an ownership check in OnEnable, pumps callbacks each Update and shuts Steam down
 * in OnDestroy. Other code checks Initialized before calling Steam, and the static
 * StatsAndAchievements field exposes that component from the same GameObject.
 */
using Steamworks;
using System;
using System.Text;
using UnityEngine;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    private const uint SteamAppIdPlaceholder = 0u;

    /// <summary>
    /// When false, the relaunch check, quit on a missing library, auth ticket and license check are
    /// all skipped.
    /// </summary>
    public bool IsSteamVersion;

    public static StatsAndAchievements StatsAndAchievements;
    
    private static SteamManager s_instance;

    /// <summary>
    /// Static, so it outlives scene loads; a later instance reaching this point after a successful
    /// init throws.
    /// </summary>
    private static bool s_EverInialized;

    private bool m_bInitialized;

    /// <summary>
    /// AddComponent runs the new component's Awake, which sets s_instance.
    /// </summary>
    private static SteamManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                return new GameObject("SteamManager").AddComponent<SteamManager>();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// False when no instance exists, so reading it never creates one.
    /// </summary>
    public static bool Initialized
    {
        get
        {
            if (s_instance == null)
            {
                return false;
            }
            return Instance.m_bInitialized;
        }
    }

    private static void SteamAPIDebugTextHook(int nSeverity, StringBuilder pchDebugText)
    {
        Debug.LogWarning(pchDebugText);
    }
    

    private SteamAPIWarningMessageHook_t m_SteamAPIWarningMessageHook;

    private byte[] m_Ticket;

    private HAuthTicket m_HAuthTicket;

    private uint m_pcbTicket;

    private void Awake()
	{
		if (s_instance != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		s_instance = this;
        // Null when no StatsAndAchievements component is on this GameObject.
        SteamManager.StatsAndAchievements = base.GetComponent<StatsAndAchievements>();

		if (s_EverInialized)
            throw new Exception("Tried to Initialize the SteamAPI twice in one session!");

        if (!Packsize.Test())
            Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.", this);

        if (!DllCheck.Test())
            Debug.LogError("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.", this);

        try
        {
            // When Steam says the game must be relaunched through its client, this process quits.
            if (IsSteamVersion && SteamAPI.RestartAppIfNecessary((AppId_t)SteamAppIdPlaceholder))
            {
                Application.Quit();
                return;
            }
        }
        catch (DllNotFoundException e)
        {
            // A missing native library leaves m_bInitialized false; builds with IsSteamVersion
            // false keep running without Steam.
            Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e, this);

            if (IsSteamVersion)
                Application.Quit();
            
            return;
        }

        // On failure Initialized stays false, so Steam-dependent methods elsewhere return early.
        this.m_bInitialized = SteamAPI.Init();
        if (!this.m_bInitialized)
        {
            Debug.LogWarning("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.", this);
            return;
        }
        SteamManager.s_EverInialized = true;
	}
    
    private void OnEnable()
	{
		if (s_instance == null)
		{
			s_instance = this;
		}

        if (!this.m_bInitialized)
            return;

        // Registered once per component, routing Steam warnings to the Unity log via
        // SteamAPIDebugTextHook.
        if (this.m_SteamAPIWarningMessageHook == null)
        {
            this.m_SteamAPIWarningMessageHook = new SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
            SteamClient.SetWarningMessageHook(m_SteamAPIWarningMessageHook);
        }

        if (IsSteamVersion) {
        
            // 1024-byte buffer; m_pcbTicket receives the ticket's actual length.
            m_Ticket = new byte[1024];
            m_HAuthTicket = SteamUser.GetAuthSessionTicket(m_Ticket, 1024, out m_pcbTicket);
            print("SteamUser.GetAuthSessionTicket(Ticket, 1024, out pcbTicket) - " + m_HAuthTicket + " -- " + m_pcbTicket);

        
            if (m_HAuthTicket != HAuthTicket.Invalid && m_pcbTicket != 0) {
                EBeginAuthSessionResult bbb = SteamUser.BeginAuthSession(m_Ticket, (int)m_pcbTicket, SteamUser.GetSteamID());
                print("SteamUser.BeginAuthSession(m_Ticket, " + (int)m_pcbTicket + ", " + SteamUser.GetSteamID() + ") - " + bbb);
            } else {
                print("Call GetAuthSessionTicket first!");
            }
        
            // Without a license for this app the auth session is ended and the game quits.
            if (SteamUser.UserHasLicenseForApp(SteamUser.GetSteamID(), SteamUtils.GetAppID()) != EUserHasLicenseForAppResult.k_EUserHasLicenseResultHasLicense)
            {
                Debug.Log("User Has NO License For App. Closing Game...");
                SteamUser.EndAuthSession(SteamUser.GetSteamID());
                Application.Quit();

            }
            SteamUser.EndAuthSession(SteamUser.GetSteamID());
        }
	}

	private void OnDestroy()
	{
		// Only the registered instance shuts Steam down, so destroying a duplicate leaves Steam
		// running.
		if (s_instance != this) {
			return;
		}
        s_instance = null;
		if (!this.m_bInitialized)
		{
			return;
		}
		SteamAPI.Shutdown();
	}

	private void Update()
	{
		if (!this.m_bInitialized)
		{
			return;
		}
		// Dispatches pending Steam callbacks, which invokes the handlers StatsAndAchievements
		// registered.
		SteamAPI.RunCallbacks();
	}
}
