/// <summary>
/// ゲームの遊び方 (GameMaster.SetGameMode / GetGameMode)
/// </summary>
public enum GameMode
{
    Main,
    PlayEdit,
    PlayTest,
    WorldTestPlay,
    PlayUser,
    PlayStory,
    PlayEvent,
    Tutorial,
}
