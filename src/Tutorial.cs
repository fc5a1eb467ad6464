/*
 * Runs one tutorial step chosen by index. It hides the listed objects, shows that step's dot line
 * and text, and shows the guide finger only for step 0. End reactivates the hidden objects. The
 * index must be valid for both description and dotLines, which limits it to 0 or 1.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {

	string[] description = 
	{
		"Connect the same color of pipe",
		"Fill up all the blanks!"
	};

	[SerializeField]
	private GameObject[] thingsToHide;

	[SerializeField]
	private tk2dTextMesh desc;

	[SerializeField]
	private GameObject[] dotLines;

	[SerializeField]
	private GuideFinger guideFinger;

	public int index;

	public void Begin(int _index)
	{
		index = _index;

		thingsToHide.ForEach(go => { go.SetActive(false); });

		bool isTouchT = index == 0;

		// All lines are switched off first, so only the chosen step's line remains visible.
		dotLines.ForEach(go => { go.SetActive(false); });
		dotLines[index].SetActive(true);
		desc.text = description[index];

		if (isTouchT)
		{
			guideFinger.gameObject.SetActive(true);
			guideFinger.Show();
		}
		else
			guideFinger.gameObject.SetActive(false);
	}

	public void End()
	{
		thingsToHide.ForEach(go => { go.SetActive(true); });
	}
}
