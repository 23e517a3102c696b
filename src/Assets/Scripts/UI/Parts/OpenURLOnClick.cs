/*
 * Turns a click on a UILabel's link text into a URL callback.
 */
using UnityEngine;
using Utilities.Nintsuku;

public class OpenURLOnClick : MonoBehaviour {

    public StringDelegate SelectedURLDelegate;

    /// <summary>
    /// NGUI sends OnClick here. The URL is read at the point UICamera last hit, and a click that
    /// misses a link gives nothing to report.
    /// </summary>
    void OnClick() {
        UILabel lbl = GetComponent<UILabel>();
        if(lbl != null) {
            // determine which URL was clicked
            string url = lbl.GetUrlAtPosition(UICamera.lastHit.point);

            // notify the selected URL
            if(!string.IsNullOrEmpty(url) && SelectedURLDelegate != null) {
                SelectedURLDelegate(url);
            }
        }
    }
}
