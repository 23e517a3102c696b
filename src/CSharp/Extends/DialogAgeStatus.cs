/// <summary>
/// DialogAgeInput の表示内容 (年齢入力 / 購入確認)
/// </summary>
public enum DialogAgeStatus
{
    AgeInput,
    PaymentConfirm,
}
