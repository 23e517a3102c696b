using System.Collections;

/// <summary>
/// クリエイターランキングの項目が選択された時に呼ばれる
/// </summary>
public delegate void CreatorRankingDataDelegate(IDictionary rankingData);
