using UnityEngine;

public class Trash : MonoBehaviour {

	public bool IsHover = false;

	// Use this for initialization
	void Start () {
	
	}
    
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Nothing in this class clears IsHover once a drop sets it.
	/// </summary>
	void OnDrop(GameObject go)
	{	
		IsHover = true;
	}
}
