/*
 * Holds background music clip names as string constants: one per screen such as home, edit, shop,
 * gacha and results, ten stage tracks, and boss and ending tracks.
 */
using UnityEngine;

public class SoundBGM {
	public const string Main = "bgm_out_001";
	public const string Home = "bgm_out_002";
	public const string Edit = "edit";
	public const string Shop = "bgm_out_004";
	public const string GachaTop = "bgm_out_005";
	public const string Gacha = "bgm_out_006";
	public const string Play = "bgm_out_007";
	public const string Result = "bgm_out_009";
	public const string Stage1 = "bgm_stage_001";
    public const string Stage2 = "bgm_stage_002";
    public const string Stage3 = "bgm_stage_003";
    public const string Stage4 = "bgm_stage_004";
    public const string Stage5 = "bgm_stage_005";
    public const string Stage6 = "bgm_stage_006";
    public const string Stage7 = "bgm_stage_007";
    public const string Stage8 = "bgm_stage_008";
    public const string Stage9 = "bgm_stage_009";
    public const string Stage10 = "bgm_stage_010";
	public const string Boss = "boss";
	public const string ED = "ending";
}
