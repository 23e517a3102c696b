/*
 * Maps an area type to width and height multipliers and a ceiling flag. Areas the switch does not
 * list keep 1, 1 and no ceiling.
 */
using UnityEngine;

public class StageSize {

	bool hasCeiling = false;
	float horizontal = 1f;
	float vertical = 1f;

	/// <summary>
	/// The int is cast to StageArea. Castle combines triple height with a ceiling, and Kabuki_za
	/// combines 1.5 width with a ceiling.
	/// </summary>
	public StageSize(int AreaType)
	{
		switch ((StageArea)AreaType) {
		case StageArea.Seaside:
			horizontal = 2f;
			break;
		case StageArea.Mountain:
			vertical = 3f;
			break;
		case StageArea.Cave:
			hasCeiling = true;
			break;
		case StageArea.Kabuki_za:
			horizontal = 1.5f;
			hasCeiling = true;
			break;
		case StageArea.Castle:
			vertical = 3f;
			hasCeiling = true;
			break;
		}
	}

	public float Horizontal {
		get {
			return horizontal;
		}
	}

	public float Vertical {
		get {
			return vertical;
		}
	}

	public bool HasCeiling {
		get {
			return hasCeiling;
		}
	}

}
