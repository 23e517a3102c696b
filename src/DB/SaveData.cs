/*
 * Collects one player's saved state: currencies, levels, counters, identity and credential
 * strings, and lists of stages, worlds and owned parts. Every string starts empty and every list
 * starts allocated, so a new instance holds no null strings or lists.
 */
using System.Collections.Generic;

public class SaveData
{
	public bool isProvisional;
	public long id;
	public int coin;
	public int gem;
	public int coin_box;
	public int stage_level;
	public int box_level;
	public int playCount;
	public int uploadCount;
	public int home_kaburin_count;
	public long last_home_kaburin_time;
	public int character_id = 33;
	public string name = string.Empty;
	public string term_code = string.Empty;
	public string auth_token = string.Empty;
	public string device_id = string.Empty;
	public string secret_key = string.Empty;
	public string udid = string.Empty;
	public List<StageData> MyStageDatas = new List<StageData>();
	public List<WorldData> WorldDatas = new List<WorldData>();
	public List<MyParts> MyPartsDatas = new List<MyParts>();
}
