using System;

/// <summary>
/// 動画広告を見る前の確認。見るなら true を流す
/// </summary>
public interface IVideoAdConfirmation
{
    IObservable<bool> Show();
}
