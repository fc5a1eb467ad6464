using System;
using System.IO;
using UnityEngine;
using Data;

/// <summary>
/// One game inside the test process, built by the host's SceneBuilder and started as the host
/// starts it, for the tests of the rules the jobs rest on. Built once: the engine's state is static.
/// </summary>
public static class World
{
	static GameObject director;

	/// <summary>
	/// Starts the game once, then gives every test a fresh player in data set A on MainScene.
	/// </summary>
	public static void Fresh()
	{
		if (director == null)
		{
			PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "pipes-world-" + Guid.NewGuid().ToString("N") + ".txt");
			PlayerPrefs.SetString("DataSet", "A");
			director = SceneBuilder.BuildAll();
			director.SetActive(true);
			EngineLoop.RunSeconds(0.1f);
		}
		// A test that failed between Down and Up leaves the finger on the board.
		EngineLoop.SetPointer(Vector3.zero, false, null);
		EngineLoop.RunFrame();
		while (Scene.OpenPopups.Count > 0)
			Scene.ClosePopup(Scene.OpenPopups[Scene.OpenPopups.Count - 1], null);
		if (Scene.IsLocked)
			Scene.Unlock();
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetString("DataSet", "A");
		// Reloading the data forgets the records the last test cached.
		DataContainer<Root>.SetPostfix("B");
		DataContainer<Root>.SetPostfix("A");
		Scene.ChangeTo("MainScene", null);
		EngineLoop.RunSeconds(0.1f);
	}

	public static void Play(int pack, int level)
	{
		Scene.ChangeTo("PlayScene", new object[] { pack, level, "LevelScene" });
		EngineLoop.RunSeconds(0.1f);
	}

	public static Tile Tile(int index)
	{
		return Board.tileList.Find(t => t.index == index);
	}

	/// <summary>
	/// A finger pressed on, moved over or lifted from a board tile, as the host does it.
	/// </summary>
	public static void Down(int index) { Point(index, true); }
	public static void Drag(int index) { Point(index, true); }
	public static void Up()
	{
		EngineLoop.SetPointer(over.transform.position, false, over);
		EngineLoop.RunFrame();
		EngineLoop.SetPointer(Vector3.zero, false, null);
		over = null;
		EngineLoop.RunFrame();
	}

	static GameObject over;

	static void Point(int index, bool pressed)
	{
		over = Tile(index).gameObject;
		EngineLoop.SetPointer(over.transform.position, pressed, over);
		EngineLoop.RunFrame();
	}
}
