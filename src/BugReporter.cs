/*
 * Posts bug reports as a form with the game version, a category, contact details and text,
 * attaching the Unity output log and, for manual reports during a running game, a new save. Awake
 * hooks every Unity log message, so errors and exceptions are sent automatically as category 0
 * unless disableAutomaticReport is set. The UI opens the panel, and SendReport sends category 1
 * with game time slowed. SendReportCo reads the files and uploads over several frames, then
 * handles time depending on how the panel was opened.
 */
using System;
using System.Collections;
using UnityEngine;

public class BugReporter : MonoBehaviour
{
    public bool disableAutomaticReport = false;
    public GameObject reporterUIRoot;
    public UIInput titleInput;
    public UIInput emailInput;
    public UIInput reportInput;

    /// <summary>
    /// Set by the two open methods; after a manual send, it decides whether play resumes.
    /// </summary>
    bool fromIngame = false;
    float ingameTimeScale = 0f;

    /// <summary>
    /// Last instance to run Awake; Close needs it set.
    /// </summary>
    static BugReporter Instance;

	void Awake() 
    {
        // From here on every Unity log message passes through handleUnityLog.
        Application.logMessageReceived += handleUnityLog;

        Instance = this;
	}

    public static void Close()
    {
        Instance.CancelReport();
    }

    /// <summary>
    /// Opens the panel from a running game and records the time scale at that moment.
    /// </summary>
    public void OpenReportFromIngame()
    {
        fromIngame = true;

        WorldEventHandler.Instance.HideInfo.Start(0);
        reporterUIRoot.SetActive(true);
        ingameTimeScale = Time.timeScale;
    }

    public void OpenReport()
    {
        fromIngame = false;

        WorldEventHandler.Instance.HideInfo.Start(0);
        reporterUIRoot.SetActive(true);
    }

    public void CancelReport()
    {
        reporterUIRoot.SetActive(false);
    }

    /// <summary>
    /// Only errors and exceptions are posted, with the message and stack trace as text, no email
    /// and no save. pauseLogic is false, so the time scale is left alone.
    /// </summary>
    void handleUnityLog(string logString, string stackTrace, LogType type)
    {
        if (disableAutomaticReport) return;

        switch (type) 
        {
            case LogType.Exception:
            case LogType.Error:
                {
                    string email = string.Empty;
                    string title = "Autotrack";
                    string text = logString + "\nStacktrace:\n" + stackTrace;
                    string url = "https://bugs.example/depraved/bugreport";

                    StartCoroutine(SendReportCo(0, email, title, text, string.Empty, url,false));
                    break;
                }
        }
    }

    /// <summary>
    /// Called via UI element
    /// </summary>
    public void SendReport()
    {
        // An empty report text sends nothing and leaves the panel open.
        if (reportInput.value == string.Empty)
            return;
        
        // Game time is slowed to near zero while the report is assembled and sent.
        Time.timeScale = 0.0001f;

        string email = emailInput.value;
        string title = titleInput.value;
        string text =reportInput.value;
        string url = "https://bugs.example/depraved/bugreport";
        string localFileName = string.Empty;
        
        // A save is written and attached only when a game has started; it is read back from
        // SaveGames/BugReport.sav under persistentDataPath.
        if (GameManager.GameStarted)
        {
            LoadSaveManager.SaveGame("BugReport");
            localFileName = Application.persistentDataPath + "/SaveGames/BugReport.sav";
        }

        StartCoroutine(SendReportCo(1, email, title, text, localFileName, url));

        // The inputs can be cleared here because the coroutine already holds their values.
        reporterUIRoot.SetActive(false);

        emailInput.value = string.Empty;
        titleInput.value = string.Empty;
        reportInput.value = string.Empty;
    }

    /// <summary>
    /// Send Report Coroutine
    /// </summary>
    IEnumerator SendReportCo(int cat,string mail, string title, string text, string localFileName, string uploadURL, bool pauseLogic = true)
    {
        WWW localLogFile = null;
        // Reads output_log.txt through a file URL; if that fails, the log is left out rather than
        // stopping the report.
        localLogFile = new WWW("file:///" + Application.persistentDataPath + "/output_log.txt");        

        yield return localLogFile;

        if (localLogFile.error == null)
        {
            Debug.Log("Loaded log file successfully");
        }
        else
        {
            Debug.Log("Open log file error: " + localLogFile.error);
            localLogFile = null;
        }

        WWW localSaveGameFile = null;

        if (!string.IsNullOrEmpty(localFileName))
        {
            localSaveGameFile = new WWW("file:///" + localFileName);

            yield return localSaveGameFile;

            if (localSaveGameFile.error == null)
            {
                Debug.Log("Loaded savegame file successfully");
            }
            else
            {
                Debug.Log("Open savegame file error: " + localSaveGameFile.error);
                // Clearing the path keeps the unreadable save out of the form.
                localFileName = string.Empty;
            }
        }

        WWWForm postForm = new WWWForm();
        postForm.AddField("version", GameManager.Version);
        postForm.AddField("versionName", GameManager.VersionName);
        postForm.AddField("cat", cat);
        postForm.AddField("email", mail);
        postForm.AddField("title", title);
        postForm.AddField("text", text);

        // If we have the file, add it to the wwwForm
        if (localLogFile != null)
        {
            postForm.AddBinaryData("logFile", localLogFile.bytes, "LogFile.txt", "text/plain");
        }
        if (!string.IsNullOrEmpty(localFileName))
        {
            // The full save path is sent as the attachment's file name.
            postForm.AddBinaryData("saveGame", localSaveGameFile.bytes, localFileName, "text/plain");
        }

        // Post the data
        WWW upload = new WWW(uploadURL, postForm);

        // Wait until done
        yield return upload;
        if (upload.error == null)
            Debug.Log("upload done :" + upload.text);
        else
            Debug.Log("Error during upload: " + upload.error);

        // Automatic reports skip this step. After a manual report opened outside a game, time
        // stays near zero; if it was opened in a game, play resumes through TopOverview.
        if (pauseLogic)
        {
            if (!fromIngame)
            {
                Time.timeScale = 0.0001f;
            }
            else
            {
                TopOverview.Instance.SpeedPlay();
            }
        }
    }
}
