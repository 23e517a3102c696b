/*
 * Pairs a widget with the camera that renders it, so WebViewPanel can fit the web view to that
 * widget's screen area.
 */
using System;
using UnityEngine;

[Serializable]
public class WebViewSizeSource
{
	[SerializeField]
	private UIWidget widget;

	[SerializeField]
	private Camera camera;

	public UIWidget Widget
	{
		get
		{
			return this.widget;
		}
	}

	public Camera Camera
	{
		get
		{
			return this.camera;
		}
	}

	public WebViewSizeSource(UIWidget widget, Camera camera)
	{
		this.widget = widget;
		this.camera = camera;
	}
}
