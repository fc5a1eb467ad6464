/*
 * Holds inspector-edited pack, level, size and color values. Apply pushes them into the editor
 * scene and EditorLogic, and Refresh pulls the scene's current values back. Both store the pack
 * index as the last one applied.
 */
using UnityEngine;

public class EditorControlPanel : MonoBehaviour
{
	
	[SerializeField]EditorSceneHandler editorScene;

    [SerializeField]public int packIdx;
    [SerializeField]public int levelIdx;

    [SerializeField]public int width;
    [SerializeField]public int height;
    [SerializeField]public int color;

    int prevPackIdx = -1;
    int prevLevelIdx = -1;
	
    public void Apply()
    {
        editorScene.CurrentLevel.width = width;
        editorScene.CurrentLevel.height = height;
        editorScene.packIdx = packIdx;
        editorScene.levelIdx = levelIdx;
        EditorLogic.lineNumber = color;

        // The pack reloads only when its index has changed since the last Apply or Refresh, but
        // the level is redrawn every time.
        if (prevPackIdx != packIdx)
            editorScene.LoadPack(packIdx);

        editorScene.RefreshLevel();

        prevPackIdx = packIdx;
        prevLevelIdx = levelIdx;
    }

    public void Refresh()
    {
        packIdx = editorScene.packIdx;
        prevPackIdx = packIdx;
        levelIdx = editorScene.levelIdx;
        prevLevelIdx = levelIdx;
        
        width = editorScene.CurrentLevel.width;
        height = editorScene.CurrentLevel.height;
        color = EditorLogic.lineNumber;
    }
}
