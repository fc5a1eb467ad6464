/*
 * Checks whether a rewarded video can be shown and plays it, adding one hint to Wallet when
 * AdManager reports success. ShowVideoAd locks Scene for the video and unlocks it in the
 * completion callback, whatever the outcome.
 */
using PriveLio;
using PriveLio.Context;
using UnityEngine;

public class RewardManager : MonoBehaviour
{
	public bool IsAvailable()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
			return false;
		
		if (AdManager.IsPossibleToShowVideo() == false)
			return false;
		
		return true;
	}

	public void ShowVideoAd(string zone)
	{
		// Offline, shows a notice popup with CommonData.requestFail, logs RequestFail for the zone
		// and tries no video. This path does not consult AdManager.IsPossibleToShowVideo, which
		// IsAvailable does.
		if (Application.internetReachability == NetworkReachability.NotReachable) 
        {
			BMSoundHelper.Play("popup", false, 1f);
            Scene.ShowPopup("NoticePopup", CommonData.requestFail);
			DWATTHelper.logEvent("RequestFail", zone);
		} 
        else
        {            
            Scene.Lock();
            AdManager.ShowVideo(zone, delegate (bool success) {
                if (success)
                    ShowVideoSuccessCallback(zone);                
                Scene.Unlock();
            });
		}
	}	

	void ShowVideoSuccessCallback(string zone)
	{
		DWATTHelper.logEvent ("Receive", zone);
		Wallet.Gain ("hint", 1);			
	}
}
