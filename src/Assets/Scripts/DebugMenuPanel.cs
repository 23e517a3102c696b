/*
 * Reveals two hidden debug buttons when the server says so. Start requests show.json from the host
 * given by Utilities.Nintsuku.Common. When the JSON answer has "show" equal to "1", both buttons
 * are activated and the grid is repositioned so they take their places. Any other answer, a failed
 * request or an unassigned button leaves the menu unchanged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WWWKit;

public class DebugMenuPanel : MonoBehaviour
{
    [SerializeField]
    private UIGrid uiGridRef;

    [SerializeField]
    private GameObject button1;

    [SerializeField]
    private GameObject button2;

    public UIGrid UIGridRef
    {
        get
        {
            return uiGridRef;
        }

        private set
        {
            uiGridRef = value;
        }
    }

    public GameObject Button1
    {
        get
        {
            return button1;
        }

        private set
        {
            button1 = value;
        }
    }

    public GameObject Button2
    {
        get
        {
            return button2;
        }

        private set
        {
            button2 = value;
        }
    }

    void Start()
    {
        // Exceptions thrown while building or sending the request are swallowed, so Start does not
        // fail over this check.
        try
        {
            var url = "http://" + Utilities.Nintsuku.Common.GetHostaddress() + "/webview/show.json";
            var client = new WWWClient(this, url);
            client.Timeout = 15;
            client.OnDone = (WWW www) =>
            {

                Debug.Log(www.text);

                IDictionary res = Json.Deserialize(www.text) as IDictionary;

                if (res != null && res.Contains("show"))
                {
                    string show_debug_menu = (string)res["show"];

                    if (show_debug_menu == "1")
                    {
                        // Both buttons must be assigned; if either is missing, neither is shown.
                        if (this.button1 != null && this.button2 != null)
                        {
                            this.button1.gameObject.SetActive(true);
                            this.button2.gameObject.SetActive(true);

                            // Reposition lays out the grid's children again, so the newly
                            // activated buttons get slots.
                            if (this.UIGridRef != null)
                            {
                                this.UIGridRef.Reposition();
                            }
                        }
                    }
                }
            };

            client.OnFail = (WWW www) =>
            {
                Debug.Log(www.error);
                return;
            };

            client.OnDisposed = () =>
            {
                return;
            };

            client.Request();
        }
        catch (System.Exception)
        {

        }
    }

}
