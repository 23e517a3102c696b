using System.Collections.Generic;

/// <summary>
/// プレゼントの受け取りボタンが押された時に呼ばれる
/// </summary>
public delegate void PresentDataDelegate(Dictionary<string, string> presentData);
