/*
 * Draws a digit string as a row of child sprites. SetText reuses existing children in order,
 * instantiates the prefab when more are needed, and destroys any leftover children beyond the
 * string length. Each character's index in decode selects the sprite from spriteImage.
 */
using UnityEngine;

public class EditNumberFont : MonoBehaviour {

    /// <summary>
    /// Per-character step in local x. It is negative, so earlier characters sit further left.
    /// </summary>
    const float FontSize = -0.1f;
    static string decode = "0123456789";
	
	[SerializeField]
	GameObject editNumberPrefab;
	public GameObject EditNumberPrefab
	{
		get { return editNumberPrefab; }
		private set { editNumberPrefab = value; }
	}

	[SerializeField]
	Sprite[] spriteImage = new Sprite[10];
	public Sprite[] SpriteImage
	{
		get { return spriteImage; }
		set { spriteImage = value; }
	}

	void Start()
	{

	}

	public void SetText(string text)
	{
		// An empty string only hides the children, so they stay available for reuse on the next
		// call.
		if (text == string.Empty) {
			foreach (Transform item in transform) {
				item.gameObject.GetComponent<SpriteRenderer>().enabled = false;
			}
			return;
		}

		int stringIndex = 0;
		int maxLength = text.Length - 1;
		foreach (char ch in text) {
			GameObject number = null;
			if (stringIndex < transform.childCount) {
				number = transform.GetChild(stringIndex).gameObject;
			} else {
				number = Instantiate (EditNumberPrefab) as GameObject;
				number.transform.parent = transform;
				number.transform.localScale = new Vector3 (1f, 1f, 1f);
			}
			// The last character lands at x 0 and earlier ones step left. For "42" at scale 1, '4'
			// is placed at -0.1 and '2' at 0.
			number.transform.localPosition = new Vector3 ((float)(maxLength - stringIndex) * FontSize * transform.localScale.x, 0f, 0f);
			// The position in "0123456789" equals the digit value, which is also the sprite index.
			int idx = decode.IndexOf (ch);
			EditNumber editNumber = number.GetComponent<EditNumber> ();
			editNumber.SetNumber (spriteImage, idx);
			number.GetComponent<SpriteRenderer> ().enabled = true;
			stringIndex++;
		}

		stringIndex = 0;
		foreach (Transform item in transform) {
			if (text.Length <= stringIndex) {
				// Removal is delayed by 0.01 s, so childCount still includes these objects until
				// then.
				Destroy (transform.GetChild(stringIndex).gameObject, 0.01f);
			}
			stringIndex++;
		}
	}
}
