/*
 * Renders one creator-ranking row from a loosely typed dictionary and lets the user follow that
 * creator. Assigning RankingData fills the rank, name, fan count and play count labels, and picks
 * the follow-button text from the "follow" flag. OnClickRanking sends a follow request only while
 * that flag is "0". On success it writes "1" back into the same dictionary, so the row's state and
 * label agree without a reload. Rank 1 gets a distinct BBCode color and an outlined name.
 */
using System.Collections;
using UnityEngine;
using Utilities.Nintsuku;

public class CreatorRankingItem : MonoBehaviour
{
    #region Fields
    public UILabel lblRank;			// rank
    public UILabel lblUserName;      // user name
    public UILabel lblFollower;      // number of fans
    public UILabel lblTotalPlay;     // total play count
    public UILabel lblFollow;        // Follow

    // BBCode colors
    private string BBCodeYellow = "[FF0000]";
    /// <summary>
    /// NGUI BBCode tags. A colored span is written as open tag + text + BBCodeEnd.
    /// </summary>
    private string BBCodeBlack = "[FFFF00]";
    private string BBCodeEnd = "[-]";

    IDictionary rankingData;
    /// <summary>
    /// Set by the ranking panel when it builds each row.
    /// </summary>
    public CreatorRankingDataDelegate RankingSelected;
    #endregion

    #region Properties
    public IDictionary RankingData
    {
        get { return rankingData; }
        set
        {
            rankingData = value;
			// The rank-related labels are only written when "rank" is non-null. A null rank leaves
			// whatever the prefab labels already held.
			if( rankingData["rank"] != null )
			{
				// ranking label
				int rank = int.Parse( rankingData["rank"].ToString() );
				// The rank label gets an empty bb_code, so only rank 1 is colored. For example,
				// rank 3 shows plain "3", and rank 1 shows BBCodeYellow + "1" + BBCodeEnd.
				lblRank.text = setColorFiller( rank.ToString(), rank.ToString(), string.Empty );
				// The name is always colored: BBCodeYellow for rank 1, BBCodeBlack for every other
				// rank.
				lblUserName.text = setColorFiller( rank.ToString(), (string)rankingData["username"], BBCodeBlack );
				if( rank.ToString() == "1" )  {
					lblUserName.effectStyle = UILabel.Effect.Outline;   // 1位は縁取り
				}
			}
			if( rankingData["follow_count"] != null )
			{
                // Counts are cast to string, so the data must hold them as strings.
                lblFollower.text = (string)rankingData["follow_count"];		//fan
            }

			if( rankingData["total_play_count"] != null )
			{
                lblTotalPlay.text = (string)rankingData["total_play_count"];			// total play count
            }

            // follow button label
            if ( rankingData["follow"].ToString() == "0" ) {
                // A "follow" value of "0" means not yet followed, and the label offers the follow
                // action. Any other value shows the followed text.
                lblFollow.text = Localization.Get( "game_clear_result_screen_13", true );
            }
            else {
                lblFollow.text = Localization.Get( "follow_3", true );
            }
        }
    }
    #endregion

    #region Private Methods
    //[Summary]
    // setColorFiller method
    // argument       rank: ranking, text: text, bb_code: color BBCode
    // return value   colored text
    //[/Summary]
    private string setColorFiller( string rank, string text, string bb_code = "" ) {
        // Rank 1 takes priority over bb_code. Otherwise a non-empty bb_code wraps the text, and an
        // empty or null one returns it unchanged.
        if ( rank == "1" ) {
            return this.BBCodeYellow + text + this.BBCodeEnd;    // 1 emphasize
        }

        if ( !string.IsNullOrEmpty( bb_code ) ) {
            return ( bb_code + text + this.BBCodeEnd );         // specified color
        }

        return text;
    }
    #endregion

    #region Events
    /// <summary>
    /// Event while the ranking list is selected
    /// </summary>
    public void OnClickRanking()
    {
        // The click sound plays even when the creator is already followed and no request is made.
        SoundManager.PlaySE("ButtonPositive");
        // Requests go out only from the not-followed state, so repeat clicks after a success do
        // nothing.
        if ( rankingData["follow"].ToString() == "0" ) {
            WorldManager.UserFollow( this,
                true,
                null,
                rankingData["user_id"].ToString(),
                () => { // on success
                    // Updating the shared dictionary as well as the label keeps the state right if
                    // the same data is shown again.
                    rankingData["follow"] = "1";
                    lblFollow.text = Localization.Get( "follow_3", true );
                },
                                    rankingData["username"].ToString() );
        }
    }
    #endregion
}
