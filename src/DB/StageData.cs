/// <summary>
/// Describes one stage: its area type, clear state, start position, boss flag, data strings and
/// name, with time defaulting to 300.
/// </summary>
public class StageData
{
	public int area_type_no = 0;//0=初期ステージ 50=fes以外 100=fes
	public int cleared;
	public float start_x;
	public float start_y;
	public int is_boss;
	public string data = string.Empty;
	public string created = string.Empty;
	public string updated = string.Empty;
	public string bg_data = string.Empty;
	public string name = string.Empty;
	public int time = 300;
}
