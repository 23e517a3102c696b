/*
 * Each opening adds one coin, plays a sound and shows itemPrefab rising above the block for 0.75
 * seconds. A transparent block stays invisible and non-solid until it is first opened.
 */
using UnityEngine;

/// <summary>
/// 一発で・・・箱から、たまごいっこ、でるめるよ
/// </summary>
public class CoinBlock : QuestionBlock
{
    public bool isTransparent;

    protected override void Start ()
    {
        base.Start();
        // Both components must exist on the object; a transparent block gets no collider or sprite
        // at start.
        GetComponent<BoxCollider2D> ().enabled = !isTransparent;
        GetComponent<SpriteRenderer> ().enabled = !isTransparent;
    }

    protected override void Opening()
    {
        if (isTransparent)
        {
            GetComponent<SpriteRenderer>().enabled = true;
            GetComponent<BoxCollider2D>().enabled = true;
        }

        Vector3 e_pos = new Vector3 (transform.position.x, transform.position.y + 1f, transform.position.z);
        GameObject Parts = Instantiate(itemPrefab,e_pos,Quaternion.Euler(Vector3.zero));
        // The shown item moves up at 1 unit per second and is destroyed 0.75 seconds later, so it
        // travels about 0.75 units.
        Parts.GetComponent<Rigidbody2D> ().velocity = Vector2.up;

        GameManager.CoinCountUp (1);
        Destroy (Parts, 0.75f);


        SoundManager.PlaySE("se_koban", 1f, 0f, false);
    }
}
