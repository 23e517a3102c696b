/*
 * Shows the in-game header: coins, remaining time, medal counters and lives. It passes pause and
 * shadow clicks to delegates set by the owner. During play, Update also calls
 * GameManager.CountDownTime each frame and shows the new remaining time.
 */
using UnityEngine;

using Utilities.Jallerio;

/// <summary>
/// ゲーム内ステータス表示
/// </summary>
public class GameStatusHeader : MonoBehaviour
{
    private int previousCoin;
    public UIButton btnPause;
    public UIButton btnShadow;
    public UILabel lblCoin;
    public UILabel lblTime;
    public UILabel lblBronze;
    public UILabel lblSilver;
    public UILabel lblGold;
	public UILabel lblCoinsBox;

	public VoidDelegate gamePauseFunc;

	public VoidDelegate shadowSetFunc;
    

    public UISprite[] lifes;

	void Start()
	{
		Reset ();
		switch (GameMaster.GetGameMode()) {
		case GameMode.PlayUser:
		case GameMode.PlayStory:
		case GameMode.PlayEvent:
			// The shadow button appears only in the three play modes, and never on a boss stage.
			btnShadow.gameObject.SetActive(!WorldManager.IsBossStage());
			break;
		default:
			btnShadow.gameObject.SetActive(false);
			break;
		}
	}

	void Update()
	{
        // The label is rewritten only when displayCoin differs from the last value shown, and then
        // uses group separators.
        if(previousCoin != SingletonMonoBehaviour<GameManager>.Instance.displayCoin)
        {
            lblCoin.text = SingletonMonoBehaviour<GameManager>.Instance.displayCoin.ToString("#,0");
            previousCoin = SingletonMonoBehaviour<GameManager>.Instance.displayCoin;
        }

        if ( GameManager.GetGamePlayState() == GamePlayState.Play )
		{
			if (WorldManager.IsBossStage())
			{
				// On a boss stage the clock is held while a BossWarning object exists.
				if (FindObjectOfType<BossWarning>() == null)
				{
					GameManager.CountDownTime();
				}
			}
			else
			{
				GameManager.CountDownTime();
			}

            // isTimePush latches the first drop below 60 seconds, so the sprite swap, the 1.5x
            // tempo and the jingle happen once.
            if (!isTimePush && GameManager.GetNewTimeScoreValue() < 60f){
                isTimePush = true;
                lblTime.parent.GetComponent<UISprite>().spriteName = "timerUpUp";
                SoundManager.Instance.ChangeTempo(1.5f);
                SoundManager.PlaySE ("Jingle");
            }

            lblTime.text = GameManager.ExchangeTimeScore( GameManager.GetNewTimeScoreValue() ,true, " ", 500f);
        }
	}

    private bool isTimePush;

	public void SetLife( int life )
	{

        foreach (var l in lifes)
        {
            l.gameObject.SetActive(false);
        }

        // life must not exceed lifes.Length; a value of 0 hides every icon.
        for (var i = 0; i < life; i++)
        {
            lifes[i].gameObject.SetActive(true);
        }
	}

	/// <summary>
	/// Reset this instance.
	/// </summary>
	public void Reset()
	{
		lblCoin.text = SingletonMonoBehaviour<GameManager>.Instance.displayCoin.ToString("D");
		switch (GameMaster.GetGameMode())
		{
		// Test-play modes hide the bronze, silver and gold counters.
		case GameMode.PlayTest:
		case GameMode.WorldTestPlay:
			lblBronze.transform.parent.gameObject.SetActive(false);
			lblSilver.transform.parent.gameObject.SetActive(false);
			lblGold.transform.parent.gameObject.SetActive(false);
			break;
		default:
			break;
		}

	}

	public void OnPushedStopButton()
	{
			if (gamePauseFunc != null && GameManager.IsPlaying())
			{
				SoundManager.PlaySE("ButtonPositive");
				gamePauseFunc();
			}
	}

	public void OnClickShadow()
	{

		if (shadowSetFunc != null && GameManager.IsPlaying())
		{
			SoundManager.PlaySE("se_place");
			shadowSetFunc();
		}

	}

	public void DisablePause()
	{
		btnPause.enabled = false;
        btnShadow.enabled = false;
	}
}
