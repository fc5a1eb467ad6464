// Stand-in for TextMesh Pro: a component holding the text and colour the scripts set; not the plug-in.
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : MonoBehaviour
	{
		public string text = "";
		public Color color = Color.white;
	}
}
