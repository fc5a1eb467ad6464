/*
 * Holds static lookup tables shared by the game: per-color sprite names for each pipe piece kind,
 * the matching tile colors, editor line colors and one prepared notice. Every sprite-name array
 * and tileColor has sixteen entries in the same color order, so one color index, as used by Circle
 * and Highlighting, picks a matching sprite and tint from each of them.
 */
using UnityEngine;
using System;

public class CommonData
{
	/// <summary>
	/// Straight pipe sprites; entry i names the same color as tileColor[i].
	/// </summary>
	public static string[] straight_spriteNames = {
		"pipe_red",
		"pipe_green",
		"pipe_deep-blue",
		"pipe_yellow",
		"pipe_violet",
		"pipe_ocean-blue",
		"pipe_pink",
		"pipe_orange",
		"pipe_brown",
		"pipe_grey",
		"pipe_dk-grey",
		"pipe_dk-green",
        "pipe_lemon-yellow",
        "pipe_purple",
        "pipe_mint",
		"pipe_dk-red",
		};
	/// <summary>
	/// Ring pipe sprites, in the same sixteen-color order as the other arrays.
	/// </summary>
	public static string[] ring_spriteNames = {
		"pipe_ring_red",
		"pipe_ring_green",
		"pipe_ring_deep-blue",
		"pipe_ring_yellow",
		"pipe_ring_violet",
		"pipe_ring_ocean-blue",
		"pipe_ring_pink",
		"pipe_ring_orange",
		"pipe_ring_brown",
		"pipe_ring_grey",
		"pipe_ring_dk-grey",
		"pipe_ring_dk-green",
        "pipe_ring_lemon-yellow",
        "pipe_ring_purple",
        "pipe_ring_mint",
		"pipe_ring_dk-red",		
		};
	/// <summary>
	/// Pipe end sprites, indexed by the same color index as the arrays above.
	/// </summary>
	public static string[] end_spriteNames = {
		"pipe_start_red",
		"pipe_start_green",
		"pipe_start_deep-blue",
		"pipe_start_yellow",
		"pipe_start_violet",
		"pipe_start_ocean-blue",
		"pipe_start_pink",
		"pipe_start_orange",
		"pipe_start_brown",
		"pipe_start_grey",
		"pipe_start_dk-grey",
		"pipe_start_dk-green",
        "pipe_start_lemon-yellow",
        "pipe_start_purple",
        "pipe_start_mint",
		"pipe_start_dk-red",		
		};
	/// <summary>
	/// Hole sprites, one per color index in the shared order.
	/// </summary>
	public static string[] hole_spriteNames = {
		"pipe_hole_red",
		"pipe_hole_green",
		"pipe_hole_deep-blue",
		"pipe_hole_yellow",
		"pipe_hole_violet",
		"pipe_hole_ocean-blue",
		"pipe_hole_pink",
		"pipe_hole_orange",
		"pipe_hole_brown",
		"pipe_hole_grey",
		"pipe_hole_dk-grey",
		"pipe_hole_dk-green",
        "pipe_hole_lemon-yellow",
        "pipe_hole_purple",
        "pipe_hole_mint",
		"pipe_hole_dk-red",
		};
	/// <summary>
	/// Unlike the other tables, several color indices share a cavity sprite: indices 0, 8 and 15
	/// give the same name, as do 1, 11 and 12, and 9 and 10.
	/// </summary>
	public static string[] hole_cavity_spriteNames = {
		"hole_ red_dkred,brown",
		"hole_ lemonyellow,green,dk-green",
		"hole_ ocean,deepblue",
		"hole_yellow_orange",
		"hole_ violet,purple",
		"hole_ ocean,deepblue",
        "hole_ pinkl,hotpink",
		"hole_yellow_orange",
		"hole_ red_dkred,brown",
		"hole_ grey,dk-grey",
		"hole_ grey,dk-grey",
		"hole_ lemonyellow,green,dk-green",
		"hole_ lemonyellow,green,dk-green",
		"hole_ violet,purple",
		"hole_ mint",
		"hole_ red_dkred,brown",
		};
	/// <summary>
	/// Bent pipe sprites, one per color index in the shared order.
	/// </summary>
	public static string[] bent_spriteNames = {
		"pipe_round-60_red",
		"pipe_round-60_green",
		"pipe_round-60_deep-blue",
		"pipe_round-60_yellow",
		"pipe_round-60_violet",
		"pipe_round-60_ocean-blue",
		"pipe_round-60_pink",
		"pipe_round-60_orange",
		"pipe_round-60_brown",
		"pipe_round-60_grey",
		"pipe_round-60_dk-grey",
		"pipe_round-60_dk-green",
        "pipe_round-60_lemon-yellow",
        "pipe_round-60_purple",
        "pipe_round-60_mint",
		"pipe_round-60_dk-red",
		};

 	/// <summary>
 	/// Opaque tints looked up with a tile's color index, so valid indices run from 0 to 15. Circle
 	/// and Highlighting handle -1 before any lookup, either by using grey or by returning early.
 	/// </summary>
 	public static Color32[] tileColor = { new Color32(234, 55, 25, 255),
		new Color32(85, 165, 0, 255),
 		new Color32(17, 52, 177, 255),
 		new Color32(255, 228, 0, 255),
 		new Color32(130, 35, 170, 255),
 		new Color32(0, 141, 206, 255),
 		new Color32(200, 67, 152, 255),
 		new Color32(255, 134, 15, 255),
 		new Color32(165, 65, 1, 255),
 		new Color32(211, 211, 211, 255),
 		new Color32(115, 115, 115, 255),
 		new Color32(1, 81, 33, 255),
 		new Color32(183, 184, 82, 255),
 		new Color32(79, 39, 159, 255),
 		new Color32(17, 169, 161, 255),
 		new Color32(152, 21, 26, 255) };

	// PathDrawer & Enum
	public static Color[] editorLineArray = {
		Color.red,
		Color.yellow,
		Color.blue,
		Color.cyan,
		Color.gray,
		Color.magenta,
		new Color32(255, 102, 204, 255),
		new Color32(127, 153, 0, 255),
		new Color32(255, 119, 51, 255),
		new Color32(255, 77, 255, 255)
	};

	// Game
	public static NoticeInfo requestFail = new NoticeInfo("Request failed", "Sorry, we can't receive video.\nPlease check wifi or internet.", false, "OK", String.Empty, String.Empty);
}
