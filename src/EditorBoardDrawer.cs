/*
 * Draws a Level in the editor. DrawBoard returns the previous tiles to the pool, creates and
 * places one pooled tile per cell, then layers solution flows, walls, art frames and blocks onto
 * the tiles' properties. Cells are numbered row-major (index = y * width + x) and kept in the
 * static tileList, where every later lookup searches by index. Flows arrive as waypoint indices,
 * and GetFullFlow expands them into single-cell steps so that each neighbouring pair can be given
 * a direction. DrawBoard sets widthNumber, which the positioning and flow code read, so it must
 * run first.
 */
using UnityEngine;
using System.Collections.Generic;

using Data;
using System.Linq;

public class EditorBoardDrawer : MonoBehaviour
{
    public static EditorBoardDrawer Instance;
    [SerializeField]
    Transform tfmTiles;

    public static List<EditorTileProperty> tileList = new List<EditorTileProperty>();

    [HideInInspector]
    public int widthNumber;
    const float boardWidth = 8f;

    void Awake()
    {
        Instance = GetComponent<EditorBoardDrawer>();
    }

    public void DrawBoard(Level level)
    {
        RemoveTiles();
        // The list is cleared only after RemoveTiles has released each old tile.
        tileList.Clear();

        widthNumber = level.width;

        for (int i = 0; i < level.height; i++)
        {
            for (int j = 0; j < level.width; j++)
            {
                GameObject go = BMPool.GetItem("editorTile", tfmTiles);

                int index = i * level.width + j;

                SetTileTransform(go.transform, index);

                EditorTileProperty tp = go.GetComponent<EditorTileProperty>();
                tp.index = index;
                tp.ResetValue();
                tp.UpdateUI();

                // On boards wider than 8 cells, each tile background shrinks to 0.9.
                if (widthNumber > 8)
                    tp.SetBGScale(0.9f);

                tileList.Add(tp);
            }
        }

        DrawSolution(level.flows);

        if (level.walls != null && level.walls.Length > 0)
            DrawWalls(level.walls);

        if (level.artWalls != null && level.artWalls.Length > 0)
            DrawArtWalls(level.artWalls);

        if (level.blocks != null && level.blocks.Length > 0)
            DrawBlocks(level.blocks);
    }

    /// <summary>
    /// Each pooled object is released and its recycler state is reset to PREPARED. Emptying
    /// tileList is left to the caller.
    /// </summary>
    void RemoveTiles()
    {
        foreach (var tp in tileList)
        {
            BMPool.Abandon(tp.gameObject);
            tp.gameObject.GetComponent<BMRecycler>().State = RECYCLE_STATE.PREPARED;
        }
    }

    void SetTileTransform(Transform tfmTile, int index)
    {
        // The x offset comes from index % width and the y offset from index / width, and both use
        // the same step. For width 5 the step is 8/4 = 2 and the scale is 1, so index 7 lands at
        // (-4 + 2*2, -4 + 1*2) = (0, -2), and the outer columns sit at -4 and 4.
        int row = index % widthNumber;
        int col = index / widthNumber;

        float halfSize = -(boardWidth / 2);

        float posX = halfSize;
        float posY = halfSize;

        float tileSize = boardWidth / (widthNumber - 1);
        float scale = 5f / widthNumber;

        float x = posX + (row * tileSize);
        float y = posY + (col * tileSize);

        tfmTile.localPosition = new Vector3(x, y, -1);
        tfmTile.localScale = Vector3.one * scale;
    }

    void DrawSolution(byte[][] flows)
    {
        // An empty flow list also skips the UI pass at the end.
        if (flows.Length == 0)
            return;

        for (int ln = 0; ln < flows.Length; ln++)
        {
            byte[] flow = flows[ln];
            List<byte> fullFlow = GetFullFlow(flow);
            // Every expanded cell takes the flow's position in the list as its color. First throws
            // if an index has no tile.
            fullFlow.ForEach(delegate (byte i)
            {
                tileList.First(delegate (EditorTileProperty t)
                {
                    return t.index == i;
                }).colorIdx = ln;
            });

            // Single-cell flows get a color but no hole ends or links.
            if (fullFlow.Count < 2)
            {
                continue;
            }

            EditorTileProperty tpHead = GetTileProperty(fullFlow[0]);
            tpHead.connect_to = AccessOpt.GetDirTo(fullFlow[0], fullFlow[1], widthNumber);
            tpHead.isHole = true;

            // Middle cells record the direction they are entered from and leave by. The previous
            // cell's connect_to is set to that same entry direction.
            for (int i = 1; i < fullFlow.Count - 1; i++)
            {
                tpHead = GetTileProperty(fullFlow[i]);
                EditorTileProperty tpPrev = GetTileProperty(fullFlow[i - 1]);

                tpHead.connect_from = AccessOpt.GetDirTo(fullFlow[i - 1], fullFlow[i], widthNumber);
                tpPrev.connect_to = tpHead.connect_from;

                tpHead.connect_to = AccessOpt.GetDirTo(fullFlow[i], fullFlow[i + 1], widthNumber);
            }

            // The last cell is a hole entered from the second-to-last cell, held in tpTail, whose
            // connect_to is set to match.
            tpHead = GetTileProperty(fullFlow[fullFlow.Count - 1]);
            EditorTileProperty tpTail = GetTileProperty(fullFlow[fullFlow.Count - 2]);
            tpHead.isHole = true;
            tpHead.connect_from = AccessOpt.GetDirTo(fullFlow[fullFlow.Count - 2], fullFlow[fullFlow.Count - 1], widthNumber);
            tpTail.connect_to = tpHead.connect_from;
        }

        tileList.ForEach(delegate (EditorTileProperty t)
        {
            t.UpdateUI();
        });
    }
    void DrawWalls(byte[][] walls)
    {
        walls.ForEach(delegate (byte[] a)
        {
            EditorTileProperty tile = tileList.First(delegate (EditorTileProperty t)
            {
                return t.index == a[0];
            });

            // A pair one apart puts a right wall on a[0], and a larger forward gap puts an up wall
            // on it. With width 5, [7,8] marks the right side of 7 and [7,12] its top. Zero or
            // negative gaps mark nothing.
            if (a[1] - a[0] == 1)
                tile.hasRightWall = true;

            if (a[1] - a[0] > 1)
                tile.hasUpWall = true;

            tile.UpdateUI();
        });
    }
    void DrawArtWalls(byte[][] walls)
    {
        walls.ForEach(delegate (byte[] a)
        {
            EditorTileProperty tile = tileList.First(delegate (EditorTileProperty t)
            {
                return t.index == a[0];
            });

            // This uses the same pair rule as DrawWalls, but sets frames instead of walls.
            if (a[1] - a[0] == 1)
                tile.hasRightFrame = true;

            if (a[1] - a[0] > 1)
                tile.hasUpFrame= true;

            tile.UpdateUI();
        });
    }

    void DrawBlocks(int[] blocks)
    {
        blocks.ForEach(delegate (int b)
        {
            EditorTileProperty tile = tileList.First(delegate (EditorTileProperty t)
            {
                return t.index == b;
            });

            tile.hasBlock = true;
            tile.UpdateUI();
        });
    }
    public List<byte> GetFullFlow(byte[] flow)
    {
        if (flow.Length == 0)
            return new List<byte>();

        List<byte> fullFlow = new List<byte>();

        // Waypoints are joined by straight steps. A remaining difference of at least a full width
        // moves one row, and any smaller difference moves one cell. With width 5, [2,17,19] gives
        // 2,7,12,17,18,19, and 2→8 passes through 7 before 8, so rows are walked first.
        fullFlow.Add(flow[0]);
        for (int i = 0; i < flow.Length - 1; i++)
        {
            int fromIdx = flow[i];
            // Every step reaches a new tile, so j caps each segment at the board's tile count and
            // a segment over rows and columns is drawn whole.
            for (int j = 0; fromIdx != flow[i + 1] && j < tileList.Count; j++)
            {
                int dif = flow[i + 1] - fromIdx;

                if (dif > 0)
                    fromIdx += dif >= widthNumber ? widthNumber : 1;
                else
                    fromIdx -= -dif >= widthNumber ? widthNumber : 1;

                fullFlow.Add((byte)fromIdx);
            }
        }

        return fullFlow;
    }

    bool IsNear(int prevIdx, int nextIdx)
    {
        int dif = nextIdx - prevIdx;
        // Returns true for index gaps of ±1 or ±width, so a ±1 gap across a row edge also counts.
        return (dif == 1 || dif == -1 || dif == widthNumber || dif == -widthNumber);
    }

    EditorTileProperty GetTileProperty(int index)
    {
        // Returns null when no tile has the index, unlike the First lookups, which throw.
        return tileList.FirstOrDefault(delegate (EditorTileProperty t)
        {
            return t.index == index;
        });
    }
}
