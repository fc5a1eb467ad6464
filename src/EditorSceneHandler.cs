using System.Collections.Generic;
using UnityEngine;
using Data;

/// <summary>
/// The level editor scene. It edits a copy of one level of the shipped data, so the data itself
/// never changes. The copy being edited is kept while it is played from here and back.
/// </summary>
public class EditorSceneHandler : MonoBehaviour, IGameScene, IHandlerBase {

	public static EditorSceneHandler Instance;

	[SerializeField]
	private EditorBoardDrawer boardDrawer;
	[SerializeField]
	private EditorLogic logic;
	[SerializeField]
	private EditorControlPanel controlPanel;
	[SerializeField]
	private Transform colorRoot;
	[SerializeField]
	private EditorMessage message;

	public int packIdx;
	public int levelIdx;

	public Level CurrentLevel { get; private set; }

	private Package pack;
	// The pack and level CurrentLevel was copied from.
	private int loadedPackIdx;
	private int loadedLevelIdx;
	// Set when the edited level is sent to PlayScene; the next entry keeps CurrentLevel.
	private bool isPlaying;
	private List<EditorColorBtn> colorBtns = new List<EditorColorBtn>();

	private void Awake () {
		Instance = GetComponent<EditorSceneHandler>();
	}

	/// <summary>
	/// Coming back from playing keeps the level being edited; any other entry copies the level
	/// that packIdx and levelIdx name afresh.
	/// </summary>
	public void OnEnterScene (object param) {
		EditorLogic.tileIndexOnMouse = -1;
		message.Reset();

		if (!isPlaying || CurrentLevel == null) {
			LoadPack(packIdx);
			CurrentLevel = null;
		}
		isPlaying = false;

		RefreshLevel();
	}

	public void OnLeaveScene () {
	}

	public void DoDataExchange () {
	}

	public void LoadPack (int _packIdx) {
		packIdx = _packIdx;
		pack = DataContainer<Root>.Data.packs[packIdx];
	}

	/// <summary>
	/// Shows the level that packIdx and levelIdx name. While they still name the level being
	/// edited, that copy is kept with the size the control panel gave it; a new size gives the
	/// cells new numbers, so its lines, walls, frames and blocks are cleared.
	/// </summary>
	public void RefreshLevel () {
		if (CurrentLevel == null || packIdx != loadedPackIdx || levelIdx != loadedLevelIdx) {
			CurrentLevel = CopyLevel(pack.levels[levelIdx]);
			loadedPackIdx = packIdx;
			loadedLevelIdx = levelIdx;
		}
		else if (CurrentLevel.width != boardDrawer.widthNumber || CurrentLevel.width * CurrentLevel.height != EditorBoardDrawer.tileList.Count) {
			CurrentLevel.flows = new byte[0][];
			CurrentLevel.walls = new byte[0][];
			CurrentLevel.artWalls = new byte[0][];
			CurrentLevel.blocks = new int[0];
			message.Show(CurrentLevel.width + "x" + CurrentLevel.height);
		}

		RefreshUI();
		// StartLogic reads the board width that DrawBoard has just set.
		logic.StartLogic();
		controlPanel.Refresh();
	}

	/// <summary>
	/// Redraws the board from CurrentLevel, with a colour button for each line and one for a new
	/// line.
	/// </summary>
	public void RefreshUI () {
		boardDrawer.DrawBoard(CurrentLevel);

		int count = System.Math.Min(CommonData.tileColor.Length, CurrentLevel.flows.Length + 1);
		while (colorBtns.Count < count) {
			EditorColorBtn btn = BMPool.GetItem("colorBtn", colorRoot).GetComponent<EditorColorBtn>();
			btn.index = colorBtns.Count;
			btn.editorScene = this;
			colorBtns.Add(btn);
		}
		while (colorBtns.Count > count) {
			BMPool.Abandon(colorBtns[colorBtns.Count - 1].gameObject);
			colorBtns.RemoveAt(colorBtns.Count - 1);
		}
		RefreshColorBtns();
	}

	/// <summary>
	/// The control panel's colour follows the button picked, so its next Apply keeps it.
	/// </summary>
	public void RefreshColorBtns () {
		colorBtns.ForEach(b => b.Refresh());
		controlPanel.color = EditorLogic.lineNumber;
	}

	/// <summary>
	/// Flows must not be null: the board drawer and EditorLogic read their length. The copy has no
	/// key, so it keeps no progress record.
	/// </summary>
	private Level CopyLevel (Level level) {
		Level copy = new Level();
		copy.num = level.num;
		copy.width = level.width;
		copy.height = level.height;
		copy.isArtLevel = level.isArtLevel;
		copy.flows = level.flows == null ? new byte[0][] : AccessOpt.CopyJagged(level.flows);
		copy.walls = level.walls == null ? null : AccessOpt.CopyJagged(level.walls);
		copy.artWalls = level.artWalls == null ? null : AccessOpt.CopyJagged(level.artWalls);
		copy.blocks = level.blocks == null ? null : (int[])level.blocks.Clone();
		return copy;
	}

	/// <summary>
	/// PlaySceneHandler plays CurrentLevel when opened from "EditorScene", and a clear comes back
	/// here.
	/// </summary>
	private void OnClickPlay () {
		BMSoundHelper.Play("button_click", false, 1f);
		isPlaying = true;
		Scene.ChangeTo("PlayScene", new object[] { packIdx, levelIdx, "EditorScene" });
	}

	private void OnClickRemoveLine () {
		BMSoundHelper.Play("button_click", false, 1f);
		if (EditorLogic.lineNumber < CurrentLevel.flows.Length) {
			message.Show("Line " + EditorLogic.lineNumber + " removed");
		}
		logic.RemoveOneLine(EditorLogic.lineNumber);
	}

	private void OnEscape () {
		BMSoundHelper.Play("button_back", false, 1f);
		Scene.ChangeTo("MainScene", null);
	}
}
