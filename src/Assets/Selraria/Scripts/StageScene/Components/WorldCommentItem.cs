/*
 * Shows one world comment from a dictionary with "body", "username", "user_id", "superplayer_id"
 * and "id". It picks either the plain icon sprite or a downloaded superplayer texture. The delete
 * button appears only on the current player's own comments, and pressing it passes the comment id
 * to DeleteSelected.
 */
using Jallerio.Remake.UI;
using System.Collections;
using UnityEngine;
using Utilities.Nintsuku;

public class WorldCommentItem : MonoBehaviour
{

    public UILabel lblUserName;
    public UILabel lblComment;
    public UIButton btnDelete;
    public UISprite imgIcon;
	public UITexture imgTex;

    public Utilities.Nintsuku.StringDelegate DeleteSelected;

    private IDictionary commentData;

    public IDictionary CommentData
    {
        get { return commentData; }
        set
        {
            commentData = value;
            // Assigning null stores null but leaves the labels as they were.
            if (commentData != null)
            {
                var body = commentData["body"] as string;
                var name = commentData["username"] as string;
                var uid = commentData["user_id"] as string;
				var superplayer_id = commentData["superplayer_id"] as string;
                // A superplayer_id of "0" shows the plain icon. Any other value hides it and loads
                // "/superplayer_icon/<id>.png" into imgTex.
                imgIcon.gameObject.SetActive(superplayer_id == "0");

                if (superplayer_id != "0") {
                    imgTex.gameObject.SetActive(true);
                    ApiExtensions.LoadingTexture(imgTex, "/superplayer_icon/" + superplayer_id + ".png", null);
                }

                lblUserName.text = name;
                lblComment.text = body;
                // The ids are compared as strings, using GameMaster's id converted with ToString.
                btnDelete.gameObject.SetActive(uid == GameMaster.Instance.id.ToString());
            }
        }

    }

    public void OnClickDelete()
    {
        // Reads from the stored dictionary, so CommentData must have been set to a non-null value
        // before a delete click.
        var id = commentData["id"] as string;
        if (DeleteSelected != null)
        {
            DeleteSelected(id);
        }
    }
}
