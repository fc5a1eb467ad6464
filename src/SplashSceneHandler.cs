/*
 * Scene handler for the splash screen, whose callbacks are all empty.
 */
using UnityEngine;

public class SplashSceneHandler : MonoBehaviour, IGameScene {

	public void OnEnterScene( object packIdx )
	{

	}

	public void OnLeaveScene()
	{

	}
	
	public void DoDataExchange()
	{
		
	}

	private void OnEscape()
	{

	}
}
