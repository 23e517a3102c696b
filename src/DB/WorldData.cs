/*
 * Describes one world with text metadata such as its id and the owner's name, an area type code,
 * and its list of StageData stages, which starts empty.
 */
using System.Collections.Generic;
public class WorldData
{
	public string id = string.Empty;
	public string name = string.Empty;
	public string created = string.Empty;
	public string updated = string.Empty;
	public string user_id = string.Empty;
	public string favorite = string.Empty;
	public string bad = string.Empty;
	public string follow = string.Empty;
	public string user_name = string.Empty;
	public int area_type_no = 0;//0=初期ワールド 50=fes以外 100=fes
	public List<StageData> StageDatas = new List<StageData>();
}
