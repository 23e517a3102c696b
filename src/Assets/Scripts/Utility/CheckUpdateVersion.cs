/*
 * Asks the server whether the service is running and whether this app version must or may update,
 * then shows the matching dialog and reports through boolDelegate whether startup may go on.
 * CheckVersion sends the request, parses the JSON reply and branches on its status and update
 * codes, and the private helpers build the dialogs. The transport error path, the parse error path
 * and the end-of-service path all end in a dialog whose only button quits the app. A soft update
 * prompt is remembered in PlayerPrefs, so it appears once for each platform and latest-version
 * pair.
 */
using Utilities.Nintsuku;
using UnityEngine;
using System.Collections.Generic;

public class CheckUpdateVersion
{

    /// <summary>
    /// Values match the numeric "status" field of the reply, which is read with int.Parse and cast
    /// to this enum.
    /// </summary>
    public enum ServiceStatus
    {
        ServiceEnable = 100,

        ServiceMaintenance = 101,

        SerViceEnd = 102
    }

    /// <summary>
    /// Values match the numeric "update" field of the reply, which is read with int.Parse and cast
    /// to this enum.
    /// </summary>
    public enum UpdateStatus
    {
        // "最新バージョン"
        Latest = 1,
        // "最新バージョンでは無い場合"
        Any = 2,
        // アップデートの強制
        ForceUpdate = 3
    }

    /// <summary>
    /// boolDelegate gets true when the app may continue, and false when a quit dialog is on screen;
    /// on the maintenance path it is not called until a retry resolves.
    /// </summary>
    public static void CheckVersion(MonoBehaviour monoBehaviour, string platform, float version, BoolDelegate boolDelegate)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("os", platform);
        data.Add("version", version.ToString());
        data.Add("device_id", SingletonMonoBehaviour<GameMaster>.Instance.device_id);
        ApiManager.Request(monoBehaviour, "/services/check", data, delegate (WWW response)
        {
            // A missing key, a non-numeric code or a reply that is not a JSON object lands in the
            // catch below. So does an exception thrown by boolDelegate itself, which is then
            // called a second time with false.
            try {
                var serialData = (IDictionary<string, object>)Json.Deserialize(response.text);
                var serviceStatus = (CheckUpdateVersion.ServiceStatus)(int.Parse(serialData["status"].ToString()));
                var updateStatus = (CheckUpdateVersion.UpdateStatus)(int.Parse(serialData["update"].ToString()));
                var latestVersion = serialData["version"].ToString();
                Debug.Log("Latest Version : " + latestVersion + "\nService status : " + serviceStatus + "\nUpdate Status : " + updateStatus);
                switch (serviceStatus)
                {
                    case ServiceStatus.ServiceEnable:
                        switch (updateStatus)
                        {
                            case UpdateStatus.Latest:
                                Debug.Log("Latest version.");
                                boolDelegate(true);
                                break;
                            case UpdateStatus.Any:
                                Debug.Log("Any version.");
                                // The prompt is skipped when the same platform and latest version
                                // were already recorded, but startup continues either way.
                                if(CanAnyVersionShowUpdateDialog(platform, latestVersion))
                                {
                                    AnyUpdateConfDialog();
                                }
                                boolDelegate(true);
                                break;
                            case UpdateStatus.ForceUpdate:
                                ForceUpdateConfDialog();
                                boolDelegate(false);
                                break;
                        }
                        break;
                    case ServiceStatus.ServiceMaintenance:
                        // The OK button re-runs the whole check with the same arguments, so the
                        // user stays on this dialog loop until the status changes.
                        var maintenanceDialog = DefaultDialog.ShowMaintenanceDialog(Localization.Get("wait_screen_3", true), serialData["message"].ToString());
                        maintenanceDialog.AddButton(DDButtonColor.White, DDBIcon.Non, "OK", delegate ()
                        {
                            CheckVersion(monoBehaviour, platform, version, boolDelegate);
                        });
                        maintenanceDialog.Show();
                        break;
                    case ServiceStatus.SerViceEnd:
                        // The message text comes from the reply rather than from localization.
                        NetWorkErrorDialogAndQuit(Localization.Get("Information"), serialData["message"].ToString());
                        boolDelegate(false);
                        break;
                }
            }catch (System.Exception e) {
                Debug.LogError("CheckUpdateVersionError: " + e.Message);
                NetWorkErrorDialogAndQuit(Localization.Get("DefaultErrorTitle"), Localization.Get("Network_Connection_Internal_Error"));
                boolDelegate(false);
            }
        },
        delegate (string errorCode)
        {
            // This second callback receives an error code string and ends like a parse failure,
            // but shows a different message key.
            Debug.LogError("CheckUpdateVersionError: " + errorCode);
            NetWorkErrorDialogAndQuit(Localization.Get("DefaultErrorTitle"), Localization.Get("Network_Connection_Error"));
            boolDelegate(false);
        });
    }

    /// <summary>
    /// Example: the stored value is "android:1.2" and the server reports 1.3, so the pair differs
    /// and "android:1.3" is written with true returned; the next call with 1.3 returns false. The
    /// value is written before the dialog is shown.
    /// </summary>
    static bool CanAnyVersionShowUpdateDialog(string platform, string latestVersion)
    {
        if (!PlayerPrefs.HasKey("AnyVersionUpdateDialog"))
        {
            PlayerPrefs.SetString("AnyVersionUpdateDialog", platform + ":" + latestVersion);
            return true;
        }
        if(PlayerPrefs.GetString("AnyVersionUpdateDialog") == platform + ":" + latestVersion)
        {
            return false;
        }
        PlayerPrefs.SetString("AnyVersionUpdateDialog", platform + ":" + latestVersion);
        return true;
    }

    /// <summary>
    /// The single OK button quits the application, so this dialog ends the session.
    /// </summary>
    static void NetWorkErrorDialogAndQuit(string title, string text)
    {

        DefaultDialog dialog;
        var original = title;
        dialog = DefaultDialog.Instantiate(DialogStyle.Buttons, original, text);
        dialog.AddButton(DDButtonColor.White, DDBIcon.Non, "OK", ApplicationQuit);
        dialog.Show();
    }

    /// <summary>
    /// Cancel only closes the prompt, while OK opens the store page and the app keeps running.
    /// </summary>
    static void AnyUpdateConfDialog()
    {
        DialogManager.DestroyDialogAnime();
        DefaultDialog defaultDialog;
        var original = Localization.Get("force_update_1");
        defaultDialog = DefaultDialog.Instantiate(DialogStyle.Buttons, original, Localization.Get("force_update_2"));
        defaultDialog.AddCancelButton();
        defaultDialog.AddOKButton(delegate ()
        {
            ShowVersionUpdatePage();
        });
        defaultDialog.Show();
    }

    /// <summary>
    /// Both buttons end in quitting; OK first opens the store page.
    /// </summary>
    static void ForceUpdateConfDialog()
    {
        DialogManager.DestroyDialogAnime();
        DefaultDialog defaultDialog;
        var original = Localization.Get("force_update_1");
        defaultDialog = DefaultDialog.Instantiate(DialogStyle.Buttons, original, Localization.Get("force_update_2"));
        original = Localization.Get("Quit");
        defaultDialog.AddButton(DDButtonColor.White, DDBIcon.Non, original, delegate ()
        {
            ApplicationQuit();
        });
        defaultDialog.AddOKButton(delegate ()
        {
            ShowVersionUpdatePage();
            ApplicationQuit();
        });
        defaultDialog.Show();
    }

    static void ShowVersionUpdatePage()
    {
        // Opens a fixed store listing address.
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.kaburincreator.beta");
    }

    static void ApplicationQuit()
    {
        // Application.Quit has no effect inside the Unity Editor.
        Application.Quit();
    }
}
