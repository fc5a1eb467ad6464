/*
 * Empty MonoBehaviour whose Reset, Save and Load methods do nothing.
 */
using UnityEngine;

public class UndoFunction : MonoBehaviour {
	
	public UndoFunction (){}
	
	public void Reset ()
	{
	
	}
	
	public void Save ()
	{
	
	}
	
	public void Load ()
	{
	
	}
}
