using UnityEngine;

/// <summary>
/// インタースティシャル広告の表示設定
/// </summary>
/// <remarks>
/// 表示頻度は RemoteConfig の "FFT" のような並び（T の回だけ表示）で、
/// 何回目かを PlayerPrefs に数えて並びを繰り返す。
/// </remarks>
public class InterstitialAdConfig
{
    readonly string adUnitId;
    readonly string countKey;
    readonly bool[] frequency;

    public InterstitialAdConfig(string adUnitId, string countKey, bool[] frequency)
    {
        this.adUnitId = adUnitId;
        this.countKey = countKey;
        this.frequency = frequency ?? new bool[0];
    }

    public string AdUnitId
    {
        get { return adUnitId; }
    }

    /// <summary>
    /// 今回の機会に広告を表示するか
    /// </summary>
    public bool CanShow()
    {
        if (frequency.Length == 0)
        {
            return false;
        }
        return frequency[Count() % frequency.Length];
    }

    /// <summary>
    /// 機会を1回数える
    /// </summary>
    public void Update()
    {
        if (frequency.Length == 0)
        {
            return;
        }
        PlayerPrefs.SetInt(countKey, (Count() + 1) % frequency.Length);
        PlayerPrefs.Save();
    }

    int Count()
    {
        var count = PlayerPrefs.GetInt(countKey, 0);
        return count < 0 ? 0 : count;
    }
}
