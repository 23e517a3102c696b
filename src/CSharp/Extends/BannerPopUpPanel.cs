/*
 * Shows a banner image loaded from a path. On close it plays a sound, destroys the panel and moves
 * the PlayerControl object to the DefaultUI layer.
 */
using UnityEngine;

public class BannerPopUpPanel : MonoBehaviour
{
    public UITexture texBannerDetail;
    
    public void Show(string imagePath)
    {
        ApiExtensions.LoadingTexture(texBannerDetail, imagePath, delegate
        {
        });
    }

    void Update()
    {
    }

    void Dismiss()　//閉じる
    {
        Destroy(gameObject);
        PlayerControl control = FindObjectOfType<PlayerControl>();
        control.gameObject.ChangeLayer("DefaultUI");
    }

    public void OnClickClose()
    {
        SoundManager.PlaySE("CloseWindow", 1f, 0f, false);

        Dismiss();
    }
}
