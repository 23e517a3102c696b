/// <summary>
/// GameResultPanels のボタンが押された時に呼ばれる
/// </summary>
public delegate void PanelDelegate(GRPBIndex index);
