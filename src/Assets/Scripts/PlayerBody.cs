/*
 * Handles the player body's contacts during play. Entering an item trigger collects the item and
 * passes its effect to the player control. Enemy attacks, live enemies, ghost bodies and damage
 * zones call TakeDamage, and the Stay handlers repeat this for as long as contact lasts. Shells
 * are told of the hit only while not dead. NoDamageAttack triggers push the player sideways
 * instead of hurting.
 */
using UnityEngine;

public class PlayerBody : PlayerPartsBase {

  public CapsuleCollider2D bodyCollider;
  public CircleCollider2D footCollider;

  void OnTriggerEnter2D(Collider2D col) {

    if (GameManager.IsPlaying()) {
      switch (col.tag) {

        // アイテムとの当たり判定
        case "Item":

        ItemBase Item = col.gameObject.GetComponent<ItemBase>();
        // Get runs before the tag switch, so an item is collected whatever its tag. Only the
        // Change item's object is destroyed here.
        Item.Get();

        switch (Item.itemTag) {

          case ItemTag.Shuriken:
          playerControl.AttackItemGet(PlayerWeapon.Shuriken);
          break;

          case ItemTag.Dummy:
          playerControl.DummyItemGet();
          break;

                    case ItemTag.Change:
                        ChangeItem Change = Item.gameObject.GetComponent<ChangeItem>();
                        playerControl.ChangeState(Change.state);
                        Destroy(Item.gameObject);
                        break;

                    default:break;
      }

      break;

      // カメの落とす攻撃についてのあたり判定
      case "EnemyAttack":

      // Every branch ends in TakeDamage. The isDead check only decides whether the shell is also
      // told through PlayerDamage.
      Shell shell = col.gameObject.GetComponent<Shell>();
      // ShellItemであればfalse、カメの落とす攻撃フィールドリストにあればtrue
      if (shell) {

        // 攻撃判定してない
        if (!shell.isDead) {
          shell.PlayerDamage();
          playerControl.TakeDamage();
        }
        // もうすでに攻撃してる
        else
          playerControl.TakeDamage();
      }
      else
        playerControl.TakeDamage();

      break;
    }
  }
}

void OnCollisionStay2D(Collision2D col) {

  if (GameManager.IsPlaying()) {

    switch (col.gameObject.tag) {
      // This runs each physics step while touching, so damage is requested on each step. Enemies
      // whose IsDead returns true are skipped.
      case "Enemy":
      case "EnemyBoss":
      // 敵がDead状態でなければぶつかったのでダメージ
      if (!col.gameObject.GetComponent<EnemyBase>().IsDead())
        playerControl.TakeDamage();

      break;

      case "Damage":
      playerControl.TakeDamage();
      break;
    }
  }
}

void OnTriggerStay2D(Collider2D col) {

  if (GameManager.IsPlaying()) {

    switch (col.tag) {
      // ジャイアンVSYUMINABEと他の攻撃により弓なべとの攻撃判定
      case "GimmickAttack":
      case "EnemyAttack":

      Shell shell = col.gameObject.GetComponent<Shell>();
      // ShellItemであればfalse、カメの落とす攻撃フィールドリストにあればtrue
      if (shell) {
        
        // 攻撃判定してない
        if (!shell.isDead) {
          shell.PlayerDamage();
          playerControl.TakeDamage();
        }
        // もうすでに攻撃してる
        else
        playerControl.TakeDamage();
        
      }
      else
      playerControl.TakeDamage();

      break;

      case "GhostBody":
      // EnemyBase is searched from the trigger's object upward through its parents.
      if (!col.transform.GetComponentInParent<EnemyBase>().IsDead())
      playerControl.TakeDamage();
      break;

      case "Damage":
      playerControl.TakeDamage();
      break;

      case "NoDamageAttack":

      NoDamageAttack noDamageAttack = col.gameObject.GetComponentInParent<NoDamageAttack>();
      //"NoDamageAttack"が箱の場合
      if (noDamageAttack != null) {
        // Both velocity components are zeroed first, then a purely horizontal force of pressPower
        // times Direction() is added. For example, pressPower 10 and Direction() -1 give a force
        // of (-10, 0).
        Vector2 velocity = Vector2.zero;
        playerControl.GetComponent <Rigidbody2D>().velocity = velocity;
        velocity.x = noDamageAttack.pressPower * noDamageAttack.Direction();
        playerControl.GetComponent<Rigidbody2D>().AddForce(velocity);
      }
      break;

      default:
      break;
    }
  }
}
}
