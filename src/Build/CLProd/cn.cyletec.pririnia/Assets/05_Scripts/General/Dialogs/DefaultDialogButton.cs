/*
 * Holds one dialog button: its label, its icon and the SelectedDelegate it runs on a click or,
 * when turned on, on the escape key. The escape hook is an EscapeManager session kept in a
 * SerialDisposable, replaced each time escape handling is turned on and disposed with the object.
 */
using UnityEngine;
using UniRx;
using UniRxExtensions;
using Utilities.Nintsuku;

public class DefaultDialogButton : MonoBehaviour 
{

	public UISprite bgBaseColor;
	public UILabel lblButtonTitle;
	public UISprite imgIcon;
	
	/// <summary>
	/// Read at the moment of a click or escape, so replacing it later takes effect.
	/// </summary>
	public VoidDelegate SelectedDelegate;

	private bool clickOnEscape = false;
	private readonly SerialDisposable escapeSessionDisposable = new SerialDisposable();

	public void SetValue(DDButtonColor color = DDButtonColor.White, DDBIcon icon = DDBIcon.Non, string title = "", VoidDelegate selected = null)
	{
		SetColor(color);
		SetIcon(icon);

		lblButtonTitle.text = title;

		SelectedDelegate = selected;
	}

	public void SetColor(DDButtonColor color = DDButtonColor.White)
	{

	}

	public void SetIcon(DDBIcon icon)
	{
		switch(icon)
		{
		case DDBIcon.Exit:
			imgIcon.gameObject.SetActive(true);
			imgIcon.spriteName = "icon_exit";
			// Icon variants narrow the label to 160 and move it 20 units right to make room for
			// the icon.
			lblButtonTitle.width = 160;
			lblButtonTitle.transform.localPosition += Vector3.right * 20;
			break;
		case DDBIcon.Countinue:
			imgIcon.gameObject.SetActive(true);
			imgIcon.spriteName = "icon_countinue";
			lblButtonTitle.width = 160;
			lblButtonTitle.transform.localPosition += Vector3.right * 20;
			break;
		default:
			imgIcon.gameObject.SetActive(false);
			break;
		}
	}

	public void SetClickOnEscape(bool value)
	{
		clickOnEscape = value;

		if (clickOnEscape)
		{
			// Ends any earlier session before a new one begins, so the button never holds two.
			escapeSessionDisposable.Disposable = null;
			
			var session = EscapeManager.Default.BeginSession();
			session.Subscribe(_ =>
			{
				if (SelectedDelegate != null)
				{
					SelectedDelegate();
				}
			});

			escapeSessionDisposable.Disposable = session;
		}
	}

	public void OnClickButton(UIButton button)
	{
		if (SelectedDelegate != null)
		{
			SelectedDelegate();
		}
	}

	void OnDestroy()
	{
		escapeSessionDisposable.Dispose();
	}

	void Update()
	{
		if (!clickOnEscape)
		{
			// When escape is not handled, Update only switches the component off.
			enabled = false;

			return;
		}
	}
}
