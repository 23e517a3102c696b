/*
 * Replaces the [name] placeholder in the text with the creator name one frame after Start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NameView : MonoBehaviour
{
    public Text name;
    private IEnumerator Start()
    {
        //GameMasterの名前設定に時間がかかるためコルーチンで遅らせている
        yield return null;
        name.text = name.text.Replace("[name]", SingletonMonoBehaviour<GameMaster>.Instance.CreatorName);
    }
}
