using System.Collections.Generic;

/// <summary>
/// ランキングのユーザーが選択された時に呼ばれる
/// </summary>
public delegate void ZeniWeeklyRankingDataDelegate(Dictionary<string, string> rankingData);
