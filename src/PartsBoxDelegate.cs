/// <summary>
/// パーツボックスの選択・更新時に呼ばれる
/// </summary>
public delegate void PartsBoxDelegate(BoxData boxData);
