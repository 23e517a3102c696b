/*
 * Moves the player between paired wells. Start registers each well's spawn position in a shared
 * list. Standing on a well until its ride timer fires calls WarpTheUser, which finds the partner
 * well, plays the intake animation and sinks the player. When that animation ends, Move hides the
 * player and slides them to the partner. It then calls OutWarpUser on the partner, which plays the
 * exit animation and restores the player. OnDestroy removes the entry from the list.
 */
using UnityEngine;
using System.Collections;
using Utilities.Nintsuku;
using static CommonLib;

public class Well : GimmickBase
{
	/// <summary>
	/// This is the sinking speed used by Scaling. Over one second the player drops 0.034 units.
	/// </summary>
	private const float InWellPosition = 0.034f;

    /// <summary>
	/// 座標や吸い込み後のプレイヤーの情報を纏めた処理詳細
	/// </summary>
	public GimmickDetail Detail { get; set; }
    /// <summary>
    /// 空っぽのゲームオブジェクトの座標
    /// </summary>
	[SerializeField]
    private GameObject spawnPosition;
    /// <summary>
    /// 吸い込みが発動までのタイマ
    /// </summary>
	[SerializeField]
    private float warpStartTime;
    /// <summary>
    /// プレイヤーを同じ井戸番号まで移動する時間
    /// </summary>
	[SerializeField]
    private float warpMoveTime;
	private UnityEngine.Sprite[] sprite;

    [SerializeField]
    private GameObject editNumberFontObject;
    [SerializeField]
    private GameObject numberPrefab;
	[SerializeField]
	private SsAnimation inAnimation;
	[SerializeField]
	private SsAnimation outAnimation;
	private EditNumberFont editNumberFont;

	private bool isOn;
	private Timer rideTimer = new Timer();

	/// <summary>
	/// Set while Move carries the hidden player. WarpTheUser returns at once while it is true.
	/// </summary>
	public bool isWarp{ get; set; }

	public GameObject SpawnPosition
	{
		get { return spawnPosition; }
		set { spawnPosition = value; }
	}

	public float WarpStartTime
	{
		get { return warpStartTime; }
		set { warpStartTime = value; }
	}

	public float WarpMoveTime
	{
		get { return warpMoveTime; }
		set { warpMoveTime = value; }
	}

	public UnityEngine.Sprite[] Sprite
	{
		get { return sprite; }
		set { sprite = value; }
	}

	public GameObject EditNumberFontObject
	{
		get { return editNumberFontObject; }
		set { editNumberFontObject = value; }
	}

	public GameObject NumberPrefab
	{
		get { return numberPrefab; }
		set { numberPrefab = value; }
	}

	public SsAnimation InAnimation
	{
		get { return inAnimation; }
		private set { inAnimation = value; }
	}

	public SsAnimation OutAnimation
	{
		get { return outAnimation; }
		private set { outAnimation = value; }
	}

    /// <summary>
    /// プレイヤーの吸い込み中にアニメ、ＳＥ、回転、縮小、移動。
    /// プレイヤーが同じ井戸に移動
    /// 最後にプレイヤーが出現するまでのアニメ、ＳＥ、回転、拡大。
    /// </summary>
	public void WarpTheUser(GimmickDetail gimmickDetail, float moveTime)
	{
        if (isWarp)
            return;

        // 飛ぶべきＩＤを探す
        GimmickDetail findGimmickDetail = null;
		var list = GameManager.GimmickDetailList.WellGimmickDetailList;

		// Nothing happens when no wells are registered or when this well's number is 0.
		if(list.Count != 0 && gimmickDetail.CurrentNumber != 0)
		{
			int currentNumber = gimmickDetail.CurrentNumber;
			int reminder = currentNumber % 2;

			// Numbers pair 1 with 2, 3 with 4 and so on. Well 4 looks for 3, and well 3 looks for
			// 4.
			if (reminder == 0)
			{
				findGimmickDetail = list.Find((detail) =>
					{
						return detail.CurrentNumber == currentNumber - 1;
					});
			}
			else
			{
				// An odd number with no higher well has no partner. With three wells, well 3
				// returns here.
				if (list.Count <= currentNumber)
					return;

				findGimmickDetail = list.Find((detail) =>
					{
						return detail.CurrentNumber == currentNumber + 1;
					});
			}

			// 元のサイズに戻す為のコピー
			Vector3 defaultScale = playerObject.transform.localScale;

			// Scalingのコピー
			System.Collections.IEnumerator scaleCoroutine = Scaling();

			// 縮小アニメ終わり次第移動を開始
			ssSprite.AnimationFinished =
				new SsSprite.AnimationCallback((SsSprite sprite) =>
					{
						ssSprite.AnimationFinished = null;

						// A処理中止
						StopCoroutine(scaleCoroutine);

						// サイズを元に戻す
						playerObject.transform.localScale = defaultScale;

						// プレイヤーが死んでいないならB処理を実行
						if (!playerControl.isDied)
						{
							StartCoroutine(Move(findGimmickDetail, moveTime));
						}
					});

			// 吸い込みアニメ
			ChangeAnime(InAnimation, 1); 

			// A:掃除機のように吸う処理
			StartCoroutine(scaleCoroutine);
		}
	}
    /// <summary>
    /// ※吸い込み後
    /// </summary>
    /// <returns>The scaling.</returns>
    System.Collections.IEnumerator Scaling()
	{
		// Collision stays off and the player stays invincible until the partner's OutWarpUser
		// restores both for a living player.
		playerControl.CollisionEnable(false);
		playerControl.IsInvincible = true;

		Vector3 scale = new Vector3(0, InWellPosition, 0);
		Vector3 defaultPositon = playerObject.transform.position;
		while(true)
		{
			defaultPositon -= (scale * Time.deltaTime);
			playerObject.transform.position = defaultPositon;

			yield return null;
		}
	}   

	public void OutWarpUser()
	{
		// Runs on the destination well. The player stays hidden and invincible until the exit
		// animation finishes.
		ssSprite.AnimationFinished =
			new SsSprite.AnimationCallback((SsSprite sprite) =>
				{
					ssSprite.AnimationFinished = null;

					if (!playerControl.isDied)
					{
						playerObject.SetActive(true);
						playerControl.CollisionEnable(true);
						playerControl.IsInvincible = false;

						playerControl.Jumping(JumpPattern.Normal, 5.0f);
					}
				});

		// 出てくるアニメ
		ChangeAnime(OutAnimation, 1);
	}

	// 移動後
	System.Collections.IEnumerator Move(GimmickDetail targetDetail, float moveTime)
	{
        // 座標
        Vector3 endPosition = targetDetail.Position;

        if(playerObject != null)
        {
            // 揺れる原因の速度を０
            playerObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            isWarp = true;
            playerObject.SetActive(false);

			Timer timer = new Timer();

			// 速度を０
			playerObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

			// また位置調整
			float dist = Vector3.Distance(endPosition, playerObject.transform.position);

			timer.waitingTime = moveTime;

			while (!timer.Update() && playerObject != null)
			{
				playerObject.transform.position = Vector3.MoveTowards (playerObject.transform.position, endPosition, Time.deltaTime * (dist / moveTime));

				yield return null;
			}
			// Snaps to the exact end in case the last step fell short.
			playerObject.transform.position = endPosition;
            if(playerObject.GetComponent<Rigidbody2D>() != null)
            {
                playerObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            }
            isWarp = false;

            // The partner well, not this one, plays the exit animation and releases the player.
            if (targetDetail.SelfObject != null)
            {
                Well well = targetDetail.SelfObject.GetComponent<Well>();
                well.OutWarpUser();
            }
        }

        yield return null;
	}

	protected override void Start()
	{
		base.Start();

        if(GameMaster.GetGameMode() == GameMode.PlayEdit)
        {
            editNumberFont = editNumberFontObject.GetComponent<EditNumberFont>();
        }

        // プレイヤーが居るか、エディットモード時のみ生成可能
        if (playerObject != null || GameMaster.GetGameMode() == GameMode.PlayEdit)
        {
            // Registration happens only when a player exists or in edit mode. Otherwise Detail
            // stays null, which OnDestroy checks.
            Detail = new GimmickDetail(spawnPosition.transform.position, gameObject);
            Detail.SpecialGimmickCategory = GimmickDetail.SpecialGimmickCategories.Well;
            Detail.SetCurrentNumberDelegate = ChangeCurrentNumber;

            GameManager.GimmickDetailList.AddWellGimmickDetail(Detail);

            // タイマ−初期化
            rideTimer.waitingTime = WarpStartTime;
            isOn = true;
        }
	}

    private void ChangeCurrentNumber()
    {
        if (GameMaster.GetGameMode() == GameMode.PlayEdit)
        {
            // In edit mode the label shows the pair number, rounded up, so wells 3 and 4 both show
            // 2. The last well, when odd and so without a partner, shows nothing. With five wells,
            // well 5 is blank.
            if(GameManager.GimmickDetailList.WellGimmickDetailList.Count == Detail.CurrentNumber && Detail.CurrentNumber % 2 != 0)
            {
                editNumberFont.SetText(string.Empty);
            }
            else
            {
                int number = Mathf.CeilToInt(Detail.CurrentNumber / 2.0f);
                editNumberFont.SetText(number.ToString());
            }
        }
    }

	protected override void StatusUpdate()
	{
		base.StatusUpdate();
	}
    
	// 接地点のコライダーを使用する
	void OnTriggerStay2D(Collider2D collider)
	{
		if (!GameManager.IsPlaying())
			return;

		switch (collider.tag) 
		{
		case "PlayerFoot":
			// The ride timer advances only while the foot stays in the trigger and resets on exit,
			// so the player must stand on the well for WarpStartTime. Invincibility during a warp
			// blocks a new one.
			if (rideTimer.Update () && !playerControl.IsInvincible)
			{
				WarpTheUser (Detail, WarpMoveTime);
			}
			break;
		}
	}
	// イベント処理
	void OnTriggerExit2D(Collider2D collider)
	{
		if (!GameManager.IsPlaying())
			return;

		switch (collider.tag) 
		{
		case "PlayerFoot":
			rideTimer.TimerReset();
			break;
		}
	}

	void OnDestroy()
	{
		// エディットやゲーム中でもプレイヤーがいるなら処理をする
		if (Detail != null && SingletonMonoBehaviour<GameMaster>.Instance != null && SingletonMonoBehaviour<GameManager>.Instance != null)
		{
			if (playerObject != null || GameMaster.GetGameMode() == GameMode.PlayEdit)
			{
				if (GameManager.GimmickDetailList != null) 
					GameManager.GimmickDetailList.RemoveWellGimmickDetail (Detail.UniqueKey);
			}
		}
	}
}
