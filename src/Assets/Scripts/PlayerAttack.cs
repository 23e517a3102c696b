/*
 * Spawns the selected weapon prefab when the player control calls its shuriken delegate.
 * ChangeWeapon picks that prefab from the weapons list. isAttacking blocks a new throw until
 * WaitAttacking, invoked 0.2 seconds after a shuriken throw, clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using Utilities.Nintsuku;

public class PlayerAttack : PlayerPartsBase {

  const float DefaultShurikenSpeed = 16f;
  public List<GameObject> weapons = new List<GameObject>();

  private GameObject selectedWeapon;
  private PlayerWeapon useWeapon;

  public bool isAttacking = false;
  public bool isDashing = false;


  private Transform view;

  // Use this for initialization
  void Start() {
    playerControl.ShurikenDelegate = Attacking;
    var frontView = GameObject.Find("FrontView");
    if (frontView != null)
      view = frontView.transform;
  }

  private void Attacking(bool isFacingRight) {
    if (!isAttacking) {
      // Facing left turns the clone 180 degrees about z. The spawn point is one unit higher in z,
      // and the clone is parented under FrontView when that object exists.
      var rotation =  Quaternion.Euler(new Vector3(0f, 0f, isFacingRight ? 0f : 180f));
      var position = transform.position;
      position.z++;
      GameObject clone = (GameObject)Instantiate(selectedWeapon, position, rotation, view);

      switch (useWeapon) {
        //武器種類が手裏剣の場合
        case PlayerWeapon.Shuriken:
        SoundManager.PlaySE("PlayerAttack");

        // Speed is 16 units per second, or 24 while dashing, and it is negated when facing left.
        clone.GetComponent<Rigidbody2D>().velocity
          = new Vector2(DefaultShurikenSpeed * (isDashing ? 1.5f : 1) * (isFacingRight? 1: -1) , 0);

        Invoke("WaitAttacking", 0.2f);
        break;

        default:
        break;
      }
      isAttacking = true;
    }
  }

  public void ChangeWeapon(PlayerWeapon weapon) {
    useWeapon = weapon;
    switch (weapon) {
      case PlayerWeapon.None:
        selectedWeapon = null;
        break;

      case PlayerWeapon.Shuriken:
      default:
        // The list index is the enum value minus one, so list element 0 pairs with enum value 1.
        selectedWeapon = weapons[(int)weapon-1];
        break;
    }
  }

  private void WaitAttacking() {
    isAttacking = false;
  }
}
