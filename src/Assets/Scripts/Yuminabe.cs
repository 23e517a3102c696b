/*
 * An enemy archer that never walks. Each status update turns it toward the player and adds to a
 * timer. Once attackInterval has passed with no attack running, it plays the attack animation and
 * starts waitAttack. After attackWaitTime that coroutine arms canReleaseArrow, and the next
 * FixedUpdate launches one arrow with a tilt, an upward push, a sideways push and spin.
 * isAttacking and canReleaseArrow carry the state between these steps.
 */
using UnityEngine;
using System.Collections;

public class Yuminabe : EnemyBase {

  public SsAnimation chargeAnimation;
  public SsAnimation attackAnimation;
  public GameObject weaponObject;
  public GameObject arrowSpawnPosition;

  [Header("攻撃感覚(秒)")]
  public float attackInterval = 1f;
  [Header("攻撃タイミング")]
  public float attackWaitTime = 0.8f;

  // Rotation
  public float arrowRotation = -20f;

  //Force
  public float arrowUpForce = 30f;
  public float arrowSpeed = 100f;
  public float arrowTorque = 5f;

  private bool onPlayersRight = true;
  private bool isAttacking = false;
  private bool canReleaseArrow = false;
  private bool isLongTarget = false;
  private PlayerControl playerControl;

  //攻撃してくる距離
  public float longPosition = 20f;
  public float addArrowLongSpeed = 200f;

  private const float ReversalRotation = 180f;
  private float time = 0f;

  // Use this for initialization
  protected override void Start() {
    base.Start();

    isRebuildAnimationObject = true;

    GameObject player = GameObject.FindWithTag("Player");
    if (player != null)
      playerControl = player.GetComponent<PlayerControl>();
  }

  protected override bool StatusUpdate() {

    // メソッド戻り値にてフラグ管理
    bool _check = base.StatusUpdate();
    if (!_check) {
      StopAllCoroutines();
      return false;
    }

    //毎フレームターゲット方向を判定
    onPlayersRight = playerObj.transform.position.x < transform.position.x ? true : false;

    if (onPlayersRight) {

      if (IsFacingRight)
        Reversal();

    } else if (!IsFacingRight)
      Reversal();

    //ターゲットが遠いか近いか判定
    float distance = Vector2.Distance(playerControl.transform.position, transform.position);
    // Vector2.Distance gives the straight-line distance. Past longPosition, which defaults to 20,
    // the arrow gets addArrowLongSpeed of extra push.
    isLongTarget = longPosition < Mathf.Abs(distance) ? true : false;

    // time keeps counting during an attack and resets only when an attack starts. With the
    // defaults of 1 and 0.8, the coroutine clears isAttacking at 0.8 s and the next attack starts
    // at 1 s.
    time += Time.deltaTime;

    if (!isAttacking && attackInterval <= time) {
      time = 0;
      AttackCharging();
    }
    return true;
  }

  // No Moving
  protected override void MoveHorizonal() {}

  protected override void _Animation_Idling() {

    // 停止.
    if (!isStarted) {
      ChangeAnime("wait");
    }
    // 停止(死亡).
    else if (isDead) {
      ChangeAnime("dead");
    }
  }


  protected virtual void AttackCharging() {

    ChangeAnime("attack", 1);
    isAttacking = true;

    StartCoroutine(waitAttack());
  }

  private IEnumerator waitAttack() {

    yield return new WaitForSeconds(attackWaitTime);

    Attack();
    canReleaseArrow = true;
    isAttacking = false;
  }

  /// <summary>
  /// Unless dead, it clears ssPartsRoot.FunctionPlayEnd and arms a release as waitAttack does. It
  /// always returns true.
  /// </summary>
  public bool AttackEnd(Script_SpriteStudio_Root InstanceRoot, GameObject objectControll) {

    if (!isDead) {
      ssPartsRoot.FunctionPlayEnd = null;
      canReleaseArrow = true;
      isAttacking = false;
    }

    return true;
  }

  private void Attack() {

    ChangeAnime("wait");
    canReleaseArrow = true;
  }

  private void FixedUpdate() {

    if (canReleaseArrow && !isDead) {

      // Dead enemies release nothing. The flag is cleared first, so one arming yields one arrow.
      canReleaseArrow = false;
      SoundManager.PlaySE("EnemyAttack004");
      var arrow = Instantiate(weaponObject, arrowSpawnPosition.transform.position, Quaternion.identity);

      // 左右判定用
      var rotationOffset = onPlayersRight ? -1 : 1;

      // 角度用
      var yumiRotation = onPlayersRight ? arrowRotation : ReversalRotation + Mathf.Abs(arrowRotation);

      // 回る方法左右判定用
      var bulletRotation = onPlayersRight ? 1 : -1;

      arrow.transform.Rotate(0, 0, yumiRotation);

      // 位置の修正とマイナス補正
      arrow.GetComponent<Rigidbody2D>().AddForce(Vector2.up * arrowUpForce);

      // 移動距離
      var arrowSpeedIn = arrowSpeed;
      // 影響を及ぼす
      arrowSpeedIn = isLongTarget ? arrowSpeedIn + addArrowLongSpeed : arrowSpeedIn;

      arrow.GetComponent<Rigidbody2D>().AddForce(Vector2.right * arrowSpeedIn * rotationOffset);
      arrow.GetComponent<Rigidbody2D> ().AddTorque (arrowTorque * bulletRotation);
      isAttacking = false;

      ChangeAnime ("wait");

    }
  }
}
