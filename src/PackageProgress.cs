/*
 * Shows a pack's stars as "earned/max" and sizes a 170-unit bar to match. At 12 of 48 stars the
 * bar is 42.5 wide. The right end cap shows only when all stars are earned.
 */
using TMPro;
using UnityEngine;

public class PackageProgress : MonoBehaviour
{
	[SerializeField]
	private tk2dSlicedSprite bar_center;

	[SerializeField]
	private GameObject bar_right;

	[SerializeField]
	private TextMeshPro progressLabel;

	public void Set(Data.Package pack)
	{
		progressLabel.text = pack.StarCount + "/" + pack.MaxStarCount;
		bar_center.dimensions = new Vector3(170f * pack.StarCount / pack.MaxStarCount, 35f);
		bar_right.SetActive(pack.StarCount == pack.MaxStarCount);
	}
}
