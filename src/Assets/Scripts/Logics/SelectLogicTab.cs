/// <summary>
/// SelectLogic のタブ (gridContents / ListPageNumbers の番号)
/// </summary>
public enum SelectLogicTab
{
    New = 0,
    Popular = 1,
    Follow = 2,
    Star = 3,
    Search = 4,
}
