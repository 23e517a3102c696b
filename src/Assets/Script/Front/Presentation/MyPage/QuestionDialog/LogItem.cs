/*
 * Shows one log entry: its title and date from a string dictionary. The title label is moved so
 * its left edge sits 30 units inside the background sprite's left edge.
 */
using System.Collections.Generic;
using UnityEngine;

public class LogItem : MonoBehaviour
{
    public UILabel lblDate;

    public UILabel lblValue;

    private Dictionary<string, string> logData;

    public Dictionary<string, string> LogData
    {
        get
        {
            return this.logData;
        }
        set
        {
            this.logData = value;

            float width = this.GetComponent<UISprite>().width;

            this.lblValue.text = this.logData["title"];

            Vector2 pos = this.lblValue.transform.localPosition;

            // For example, a sprite width of 600 and a label width of 200 give -300 + 30 + 100 =
            // -170, so the label spans -270 to -70.
            pos.x = (width / 2) * -1 + 30 + this.lblValue.width / 2;

            this.lblValue.transform.localPosition = pos;

            this.lblDate.text = this.logData["date"];
        }
    }
}
