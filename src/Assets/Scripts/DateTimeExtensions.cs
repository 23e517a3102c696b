using System;

public static class DateTimeExtensions
{
    /// <summary>
    /// ログ一覧に出す日時の文字列
    /// </summary>
    public static string GetLastTime(this DateTime dateTime)
    {
        return dateTime.ToString("yyyy/MM/dd HH:mm");
    }
}
