using System;
using UniRx;

/// <summary>
/// ESCキー入力のセッション。購読すると、最後に始まったセッションの間だけESCキーの入力が流れる。
/// Dispose でセッションを終える。
/// </summary>
public interface IEscapeSession : IObservable<Unit>, IDisposable
{
}
