/*
 * Base class with empty virtual trigger handlers. ChildColliderTrigger calls these by name through
 * SendMessage, so a subclass overrides them to receive child-collider events. The method names
 * must stay identical to those strings.
 */
using UnityEngine;

// 子のコライダーで当たり判定が起きたら呼ばれる。
// 例：OnTriggerEnter2D(Collider2D collider){ ～ }
// はRedirectedOnTriggerEnter2D(Collider2D collider){ ～ }とする
// 必要とされない引数は削る
public class ChildColliderFireBase : MonoBehaviour {
    protected virtual void RedirectedOnTriggerEnter2D(Collider2D collider){}
    protected virtual void RedirectedOnTriggerStay2D(Collider2D collider){}
    protected virtual void RedirectedOnTriggerExit2D(Collider2D collider){}
}
