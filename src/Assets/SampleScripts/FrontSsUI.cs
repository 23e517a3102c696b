/*
 * Puts a renderer and its children into a render queue just above a parent NGUI panel, so they
 * sort together with that panel's UI.
 */
using UnityEngine;

public class FrontSsUI : MonoBehaviour {

    private const int NGUIDefaultQueue = 3000;
    [SerializeField]
    public UIPanel ParentPanel;
    [Button("SetQueue", "反映")]
    public int ResetButton1;
    public int IncrementValue = 1;
	// Use this for initialization
	void Start () {
        this.SetQueue();
	}

    /// <summary>
    /// 親から、qをdepthの量だけ+1 します。
    ///   裏で背景UI、前で文字を表示するときは0,-，文字を手前にするときは0，+にしてください。
    /// </summary>
    public void SetQueue()
    {
        // The queue is 3000 plus the panel depth plus IncrementValue, so depth 5 with an increment
        // of 1 gives 3006.
        var ngdepth = ParentPanel.depth + NGUIDefaultQueue;
        var q = ngdepth + IncrementValue;
        this.gameObject.GetComponent<Renderer>().sortingOrder = ParentPanel.sortingOrder;
        this.gameObject.GetComponent<Renderer>().material.renderQueue = q;
        // Each call also gives the material a random opaque color.
        this.gameObject.GetComponent<Renderer>().material.color = new Color(Random.value, Random.value, Random.value, 1);
        Debug.Log(this.gameObject.GetComponent<Renderer>().material.renderQueue);
        var t = this.transform;

        for (int i = 0; i < t.childCount; i++)
        {
            t.GetChild(i).gameObject.GetComponent<Renderer>().material.renderQueue = q;
        }
    }
}
