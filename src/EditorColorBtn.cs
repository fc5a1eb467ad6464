/*
 * A palette button placed at x = -4.5 + 0.66 * index and tinted with tileColor[index]. It shows
 * its marker when selected, and a click makes index the current line number and refreshes every
 * button.
 */
using UnityEngine;

public class EditorColorBtn : BMRecycler
{
    [SerializeField]
    tk2dSprite sprite;
    [SerializeField]
    GameObject selected;
    [SerializeField]public EditorSceneHandler editorScene;

    public int index;

    public void Refresh()
    {
        transform.localPosition = new Vector3(-4.5f + 0.66f * index, 0, 0);
        sprite.color = CommonData.tileColor[index];
        selected.SetActive(index == EditorLogic.lineNumber);
    }

    void OnClick()
    {
        EditorLogic.lineNumber = index;
        editorScene.RefreshColorBtns();
    }
}
