using UnityEngine;

/// <summary>
/// ApiManager.Request の通信成功時に呼ばれる
/// </summary>
public delegate void ResponseDelegate(WWW response);
