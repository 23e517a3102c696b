/// <summary>
/// 新しいパーツを手に入れた時に呼ばれる
/// </summary>
public delegate void PartsDelegate(Parts parts);
