namespace Jallerio.Remake.UI
{
  /// <summary>
  /// お金を買うパネル
  /// </summary>
  public class MoneyPanel: UiChanger
  {
  }
}
