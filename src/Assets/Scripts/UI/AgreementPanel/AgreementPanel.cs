/*
 * Lists agreement documents and passes the chosen one's URL onward. Show clears the grid, clones
 * one AgreementItem per dictionary and gives each a callback to ShowAgreement. That method plays a
 * sound and hands the URL to the delegate set through AgreementSelected. OnClickClose only hides
 * the panel and leaves the rows in place until the next Show.
 */
using UnityEngine;
using Utilities.Nintsuku;
using System.Collections.Generic;

public class AgreementPanel : MonoBehaviour
{
    #region Fields
    public AgreementItem agreementPref;

    public UIGrid gridContents;
    public UIScrollView scrollView;


    StringDelegate agreementSelected;
    #endregion

    #region Properties
    public StringDelegate AgreementSelected
    {
        set { agreementSelected = value; }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Each row calls this. Opening the document is left to the assigned delegate, and nothing
    /// happens beyond the sound if none is assigned.
    /// </summary>
    private void ShowAgreement(string url)
    {
        SoundManager.PlaySE("ButtonPositive");
        if(agreementSelected != null) {
            agreementSelected( url );
        }
    }


    /// <summary>
    /// Show the specified listData.
    /// </summary>
    public void Show(List<Dictionary<string, string>> listData)
    {
        gameObject.SetActive( true );

        // Old rows from an earlier Show are destroyed. Unity defers Destroy to the end of the
        // frame, so they still count as children while the new rows are added.
        foreach(Transform child in gridContents.GetChildList()) {
            Destroy( child.gameObject );
        }
        gridContents.repositionNow = true;

        // One row per list entry, in list order. An empty list leaves the grid empty.
        foreach(Dictionary<string, string> data in listData) {
            AgreementItem clone = (AgreementItem) Instantiate( agreementPref );
            clone.AgreementData = data;
            clone.AgreementSelected = new StringDelegate( ShowAgreement );
            clone.transform.parent = gridContents.gameObject.transform;
            clone.gameObject.ResetScale();
            clone.gameObject.ResetLocalPosition();
        }
        // The grid is flagged again after adding children so it lays out the new rows, and the
        // scroll view goes back to its start.
        gridContents.repositionNow = true;
        scrollView.ResetPosition();
    }

    #region Events
    /// <summary>
    /// OnClicks the close.
    /// </summary>
    public void OnClickClose()
    {
        SoundManager.PlaySE("CloseWindow");
        gameObject.SetActive( false );
    }
    #endregion
    #endregion
}
