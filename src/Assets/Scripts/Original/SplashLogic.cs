/*
 * Runs the splash screen's flow for first-time and returning users. Start shows the logo panel,
 * disables the terms OK button and hides the header. When ShowFinishLogo is called, or on a mouse
 * click by a registered user, registered users go straight to MyPage. Unregistered users see the
 * message panel and have their cache and PlayerPrefs wiped. The message OK button then opens the
 * terms panel, whose checkbox gates the OK button, and confirming the terms provisionally
 * registers the user and loads MyPage.
 */
using Jallerio.Remake.Payment;
using Utilities;
using UnityEngine;

public class SplashLogic : BaseLogic
{
    const float FadeOutTime = 1.0f;
    public UIPanel logoPanel;
    public UIPanel messagePanel;
    public UIPanel termsPanel;

    public UIButton btnOK;

    [Header("Term")]
    public UIToggle toggleTerm;
    public UILabel lblTermAttention;

    [Header("Player Select")]
    public UIPanel playerPanel;
    public PlayerControl ctrNindo;
    public PlayerControl ctrNazuna;

    PlayerType selectType;
    void Start()
    {
        
        SoundManager.Loading(false, delegate ()
        {
        });
        logoPanel.gameObject.SetActive(true);
        btnOK.enabled = false;
        GameMaster.SetHeader(false);
    }

    public void ShowFinishLogo()
    {
        ShowFinishLogoLogic();
    }

    private void Update() {
        // Only registered users can skip by clicking, so unregistered users must wait for
        // ShowFinishLogo.
        if(Input.GetMouseButtonDown(0) && GameMaster.IsRegistedUser())
        {
            ShowFinishLogoLogic();
        }
    }


    private void ShowFinishLogoLogic() {
        if (GameMaster.IsRegistedUser()) {
            myLoadLevel("MyPage", 0.0f);
            return;
        }

        // Reached only by unregistered users, so the wipe below never touches a registered user's
        // saved data.
        messagePanel.gameObject.SetActive(true);

        //キャッシュはクリアする
        Caching.CleanCache();
        
        PlayerPrefs.DeleteAll();
    }

    public void OnClickMessageOK()
    {
        SoundManager.PlaySE("ButtonPositive");
        messagePanel.gameObject.SetActive(false);

        // Registration is checked again here, so a user who became registered in the meantime goes
        // to MyPage instead of the terms.
        if (GameMaster.IsRegistedUser())
        {
            myLoadLevel("MyPage", 0.3f);
            return;
        }

        termsPanel.gameObject.SetActive(true);
        GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>().backgroundColor = Color.black;
    }

    public void OnClickTermOK()
    {
        if (toggleTerm.value)
        {
            OnClickPlayer();
        }
        else
        {
            // The OK button is disabled while the box is unchecked, but if this still runs, the
            // attention label is shown instead of registering.
            lblTermAttention.enabled = true;
        }
    }
    public void OnChangeCheckBox(UIToggle toggle)
    {
        // Plays a sound only when the terms panel is fully opaque, so toggle changes while it is
        // hidden or fading stay silent.
        if (termsPanel.alpha == 1f)
        {
            SoundManager.PlaySE(toggle.value ? "ButtonPositive" : "ButtonNegative");
        }

        btnOK.enabled = toggle.value;
        if (!btnOK.enabled)
        {
            btnOK.defaultColor = Color.gray;
        }
        else
        {
            btnOK.defaultColor = Color.white;
        }
    }

    public void OnClickTermShow()
    {
        SoundManager.PlaySE("ButtonPositive");
        DialogManager.ShowWebView(S3Urls.TermUrl());
    }

    public void OnClickPlayer(GameObject obj = null)
    {
        // Registers with whatever selectType currently holds, then loads MyPage with the same 0.3
        // argument as OnClickMessageOK.
        GameMaster.ProvisionalRegister(selectType);
        myLoadLevel("MyPage", 0.3f);
    }
}
