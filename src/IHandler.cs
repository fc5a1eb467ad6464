/*
 * Contracts for handler objects. Popups and scenes add enter and leave hooks with an untyped
 * parameter to DoDataExchange, scroll levels report per-level updates, and animation handlers
 * expose show and hide coroutines.
 */
using System.Collections;
using System.Collections.Generic;

public interface IHandlerBase {
	void DoDataExchange();
}
public interface IPopupWnd : IHandlerBase {
	void OnEnterPopup(object param);
	void OnLeavePopup();
}

public interface IGameScene : IHandlerBase {
	void OnEnterScene(object param);
	void OnLeaveScene();
}

public interface IScrollLevel : IScrollPage {
    void OnUpdateLevel (tk2dUIScrollPage scrollPage, 
                        UnityEngine.GameObject level, int pageIndex, int levelIndex, out bool enable);
}

public interface IAnimationHandler {
    System.Collections.IEnumerator CoShowAnimation();
    System.Collections.IEnumerator CoHideAnimation();
}
