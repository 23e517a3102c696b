/*
 * Shows the weekly creator ranking in one of two orders, by followers or by total plays, with the
 * player's own standing above the list. Show and the switch buttons both go through SwitchRanking.
 * That method recolors the buttons, clears the grid, posts the access token to "/rankings/follow"
 * or "/rankings/play", and on response stores the returned token, fills the player's own labels
 * and clones one CreatorRankingItem per entry. Picking a row forwards its "user_id" to
 * OnSelectedUser.
 */
using System;
using UnityEngine;
using System.Collections;

using Utilities.Nintsuku;
using LitJson;
using System.Collections.Generic;

public class CreatorRankingPanel : MonoBehaviour {

    #region Field
    public UIScrollView scrollView;
    public UIGrid gridContents;
    public CreatorRankingItem rankingItem;
    public UILabel lblCurrentRankings;      // current weekly ranking
    public UILabel lblFollowerValue;        // follower count
    public UILabel lblTotalPlayValue;       // total play count
    // change display
    enum RankingType { Follower = 0, TotalPlay = 1 };
    /// <summary>
    /// Kept between openings, so Show reloads the last chosen ranking type.
    /// </summary>
    RankingType displayType = RankingType.Follower;
    // switch buttons
    public List<UIButton> btnSwitches = new List<UIButton>();

    /// <summary>
    /// Receives the user_id of a selected ranking row.
    /// </summary>
    public StringDelegate OnSelectedUser;
    public VoidDelegate OnDissmiss;
    #endregion

    #region Events
    public void Show()
    {
        SoundManager.PlaySE("ButtonPositive");
        gameObject.SetActive( true );
        // A fresh request is made on every Show, even if the data was loaded before.
        SwitchRanking( displayType );
    }

    public void OnClickSwitch(UIButton btn)
    {
        SoundManager.PlaySE("ButtonPositive");
        // The button's position in btnSwitches must match the RankingType value, with index 0 for
        // followers and 1 for plays. A button not in the list gives -1 and is ignored.
        switch ( btnSwitches.IndexOf( btn ) ) {
            case (int) RankingType.Follower: SwitchRanking( RankingType.Follower ); break;
            case (int) RankingType.TotalPlay: SwitchRanking( RankingType.TotalPlay ); break;
        }
    }

    public void Dismiss()
    {
        SoundManager.PlaySE("CloseWindow");
        gameObject.SetActive( false );
    }
    #endregion

    // change display
    private void SwitchRanking(RankingType type)
    {
        // Stored before the request so a later Show repeats this choice.
        displayType = type;
        int index = (int) type;

        // The active type's button is greyed and the others turn white. The sprite color is set
        // directly as well as the button's defaultColor, so the change shows at once.
        foreach ( UIButton btn in btnSwitches ) {
            btn.defaultColor = ( btnSwitches.IndexOf( btn ) == index ) ? Color.grey : Color.white;
            btn.GetComponent<UISprite>().color = ( btnSwitches.IndexOf( btn ) == index ) ? Color.grey : Color.white;
        }

        // Old rows go before the request, so the list stays empty until the response arrives.
        foreach(Transform child in gridContents.GetChildList()) {
            Destroy( child.gameObject );
        }
        gridContents.repositionNow = true;

        Dictionary<string, string> postData = new Dictionary<string, string>();
        // Concatenating with "" turns a null token into an empty string.
        postData.Add( "access_token", "" + GameMaster.Instance.access_token );
        // For example, TotalPlay produces "/rankings/play".
        string path = "/rankings";
        switch ( type ) {
            case RankingType.Follower :
                path += "/follow";          // fan
                break;
            case RankingType.TotalPlay :
                path += "/play";            //play
                break;
        }

        // Everything below runs only on a response. The null argument passes no error handler.
        ApiManager.Request( this, path, postData, (response) => {
            IDictionary root                        = (IDictionary)Json.Deserialize( response.text );
            // The token the server returns replaces the stored one, so the next API call sends the
            // new value.
            GameMaster.Instance.access_token        = (string)root["access_token"];
            IDictionary myRankData                  = (IDictionary) root["my_ranking"];
            string	nRanking                        = (string)myRankData["rank"];
                    // A rank of "0" shows the out-of-ranking text. Otherwise the rank is followed
                    // by a localized suffix, so "12" becomes "12" plus Ranking_Suffix.
                    lblCurrentRankings.text         = ( nRanking == "0" ) ? Localization.Get( "Zeni_Weekly_Ranking_Out", true ) : nRanking + Localization.Get( "Ranking_Suffix", true );            // current rank
                    lblFollowerValue.text           = (string)myRankData["follow_count"];
                    lblTotalPlayValue.text          = (string)myRankData["total_play_count"];
            IList rankingsData                      = (IList)root["rankings"];
            
            // Entries are added in the server's order. The grid repositions them afterwards.
            foreach(IDictionary user in rankingsData) {
                CreatorRankingItem clone        = Instantiate( rankingItem );
                clone.RankingData               = user;                     //user
                clone.RankingSelected           = RankingSelected;          // selection callback
                clone.transform.SetParent( gridContents.transform, false );
                clone.gameObject.ResetLocalPosition();
                clone.gameObject.ResetScale();
            }
            gridContents.repositionNow          = true;
            scrollView.ResetPosition();
        }, null );
    }

    /// <summary>
    /// Callback given to each row. It reduces the row's data to its user_id before notifying
    /// listeners.
    /// </summary>
    private void RankingSelected(IDictionary rankingData)
    {
        string userId = (string)rankingData["user_id"];
        if ( OnSelectedUser != null ) {
            OnSelectedUser( userId );
        }
    }
}
