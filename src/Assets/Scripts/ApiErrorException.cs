using System;

/// <summary>
/// サーバーがエラーを返した時の例外 (通信の失敗とは区別する)
/// </summary>
public class ApiErrorException : Exception
{
    public ApiErrorException(string message) : base(message)
    {
    }

    public ApiErrorException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
