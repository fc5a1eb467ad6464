/*
 * Shows a message for 1.5 seconds. The text goes to the first child's tk2dTextMesh, and the
 * textMesh field is made opaque and then transparent again. Show stops any running message first,
 * so the new one gets the full time.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class EditorMessage : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh textMesh;

	private Coroutine _showMessage;
	
    public void Show(string message)
    {
        if (_showMessage != null)
            StopCoroutine(_showMessage);

        _showMessage = StartCoroutine(CoShowMessage(message));
    }

    public void Reset()
    { 
        textMesh.color = new Color(1f, 1f, 1f, 0f);
    }

    private IEnumerator CoShowMessage(string content)
    {
		// The text is set on child 0's mesh, while the color changes go to the serialized
		// textMesh.
		transform.GetChild(0).GetComponent<tk2dTextMesh>().text = content;
        textMesh.color = new Color(1f, 1f, 1f, 1f);
	    yield return new WaitForSeconds(1.5f);
        textMesh.color = new Color(1f, 1f, 1f, 0f);
    }
}
