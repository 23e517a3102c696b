using UnityEngine;

/// <summary>
/// パーティクルのSortingLayer変更スクリプト
/// </summary>
public class SetParticleSortingLayer : MonoBehaviour
{
    //指定したSortingLayerName
    public string sortingLayerName;

    // Use this for initialization
    void Start()
    {
        // 指定したSortingLayerNameをセットする
        this.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = this.sortingLayerName;
    }
}
