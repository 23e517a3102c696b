/*
 * Moves the object along x at speed units per second. Once x leaves the open range -20 to 30, it
 * reverses direction and mirrors its x scale.
 */
using UnityEngine;

public class LoadingKaburinBehaviour : MonoBehaviour
{
  private Vector3 target = Vector3.right;
  public float speed = 5f;

  private void Start()
  {
  }

  private void Update()
  {
    this.transform.Translate(this.target * Time.deltaTime * this.speed);
    if (this.transform.position.x < 30f && this.transform.position.x > -20f)
      return;
    this.target *= -1f;
    Vector3 localScale = this.transform.localScale;
    localScale.x *= -1f;
    this.transform.localScale = localScale;
  }
}
