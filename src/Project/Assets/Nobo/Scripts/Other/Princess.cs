using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ステージ完了時、おひめさま用スクリプト
/// </summary>
public class Princess : MonoBehaviour
{

}
