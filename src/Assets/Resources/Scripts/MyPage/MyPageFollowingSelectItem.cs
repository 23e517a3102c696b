/*
 * Shows one followed creator's name and follow count. A click passes this row's user_id, follow
 * flag and shown name to WorldManager.UserFollow.
 */
using UnityEngine;
using System.Collections.Generic;
using Utilities.Nintsuku;

public class MyPageFollowingSelectItem : MonoBehaviour
{
    public UILabel lblCreatorName;
    [SerializeField]
    private UILabel _likeCountLabel;

    private Dictionary<string, string> _followerData;

    public bool IsFollower = false;

    public Dictionary<string, string> FollowerData
    {
        get
        {
            return _followerData;
        }
        set
        {
            _followerData = value;
            // The setter assumes the keys name and follow_count exist, and a missing key throws.
            lblCreatorName.text = _followerData["name"];
            _likeCountLabel.text = _followerData["follow_count"];
        }
    }

    public void OnClickFollowing()
    {
        string user_id = _followerData["user_id"];
        WorldManager.UserFollow(this, IsFollower, null, user_id, () => { }, lblCreatorName.text);
    }
}
