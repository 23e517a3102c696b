using System.Collections.Generic;

public static class WorldDataExtensions
{
    /// <summary>
    /// アイテムマスターに無い（使えない）パーツを空にしたワールドの写し
    /// </summary>
    public static WorldData StripPartsDatas(this WorldData self)
    {
        var result = new WorldData()
        {
            id = self.id,
            name = self.name,
            created = self.created,
            updated = self.updated,
            user_id = self.user_id,
            favorite = self.favorite,
            bad = self.bad,
            follow = self.follow,
            user_name = self.user_name,
            area_type_no = self.area_type_no,
            StageDatas = new List<StageData>(),
        };
        foreach (var stage in self.StageDatas)
        {
            var copy = stage.Copy();
            copy.data = StripParts(stage.data);
            copy.bg_data = StripParts(stage.bg_data);
            result.StageDatas.Add(copy);
        }
        return result;
    }

    /// <summary>
    /// ステージの写し
    /// </summary>
    public static StageData Copy(this StageData stage)
    {
        return new StageData()
        {
            area_type_no = stage.area_type_no,
            cleared = stage.cleared,
            start_x = stage.start_x,
            start_y = stage.start_y,
            is_boss = stage.is_boss,
            data = stage.data,
            created = stage.created,
            updated = stage.updated,
            bg_data = stage.bg_data,
            name = stage.name,
            time = stage.time,
        };
    }

    private static string StripParts(string data)
    {
        if (string.IsNullOrEmpty(data))
        {
            return data;
        }
        var lines = data.Split('\n');
        for (int y = 0; y < lines.Length; y++)
        {
            var keys = lines[y].Split(',');
            for (int x = 0; x < keys.Length; x++)
            {
                var key = keys[x].Trim();
                if (key.Length > 0 && key != StageConst.EMPTY_KEY && PartsManager.ItemMasterByPartsKey(key) == null)
                {
                    keys[x] = StageConst.EMPTY_KEY;
                }
            }
            lines[y] = string.Join(",", keys);
        }
        return string.Join("\n", lines);
    }
}
