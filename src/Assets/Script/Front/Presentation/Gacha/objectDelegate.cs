/// <summary>
/// 結果を object で渡すコールバック (ガチャの購入結果など)
/// </summary>
public delegate void objectDelegate(object value);
