/*
 * Once per install, posts the device's processor type and graphics device name as a form,
 * recording success in PlayerPrefs so later starts skip the report.
 */
using System.Collections;
using UnityEngine;

public class SpecReporter : MonoBehaviour
{
    public bool sendReport = true;

    void Start()
    {
        var sent = PlayerPrefs.GetInt("specreport", 0);
        if (sendReport && sent == 0)
        {
            StartCoroutine(SendReportCo());
        }
    }

    IEnumerator SendReportCo()
    {
        WWWForm postForm = new WWWForm();
        postForm.AddField("processor", SystemInfo.processorType);
        postForm.AddField("graphics", SystemInfo.graphicsDeviceName);

        WWW upload = new WWW("http://studio.example/depraved/specreport", postForm);
        yield return upload;
        if (upload.error == null)
        {
            Debug.Log("Specs sent");
            // Only a successful upload sets the flag, so after an error the report is tried again
            // on the next start.
            PlayerPrefs.SetInt("specreport", 1);
        }
        else
        {
            Debug.Log("Error during spec send: " + upload.error);
        }
    }
}
