/*
 * Loads the help page into a web view and destroys the dialog on the first close-button click.
 */
using UniRx;
using UnityEngine;

public class HelpDialog : MonoBehaviour
{
	public MenuWebViewPanel webViewPanel;
	public UIButton closeButton;

	private void Start()
	{
		closeButton.onClick.AsObservable()
			.Take(1)
			.TakeUntilDestroy(gameObject)
			.Subscribe(_ => Destroy(gameObject));
		webViewPanel.SetURL(S3Urls.HelpUrl(string.Empty), null);
	}
}
