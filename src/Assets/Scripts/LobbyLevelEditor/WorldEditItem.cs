/*
 * Represents one world in a list. Its setter fills the labels, and its click handlers load the
 * world into WorldManager, select stage 0, and then notify the edit or play delegate.
 */
using Utilities.Jallerio;
using System;
using UnityEngine;

public class WorldEditItem : MonoBehaviour {

	WorldData worldData;
	public WorldData WorldData
	{
		get { return worldData; }
		// The labels must be assigned before this runs. The updated string is parsed by
		// DateTime.Parse and shown as yy.MM.dd.
		set {
			worldData = value;
			lblTitle.text = worldData.name;
			lblStageCount.text = worldData.StageDatas.Count.ToString("D") + Localization.Get("MainStageSuffix");
			DateTime date = DateTime.Parse(worldData.updated);
			lblModified.text = date.ToString("yy.MM.dd");
		}
	}

	public UILabel lblTitle;
	public UILabel lblStageCount;
	public UILabel lblModified;

	public VoidDelegate SelectEditDelegate;
	public VoidDelegate SelectPlayDelegate;

	public void OnClickEdit()
	{
		// The world is loaded and stage 0 selected before the delegate runs, so the handler sees
		// this world.
		WorldManager.SetWorldData (worldData);
		WorldManager.SelectStageData (0);

		if (SelectEditDelegate != null) {
			SelectEditDelegate ();
		}
	}

	public void OnClickPlay()
	{
		WorldManager.SetWorldData (worldData);
		WorldManager.SelectStageData (0);

		if (SelectPlayDelegate != null) {
			SelectPlayDelegate ();
		}
	}

}
