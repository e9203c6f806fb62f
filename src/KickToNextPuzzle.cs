/*
 * Picks the scene after a solved puzzle. It loads OfferWall once the level reaches the current
 * mode's challenge count; otherwise the level number chooses the Advertisement scene, a Chartboost
 * interstitial, or the Wall or Effects scene.
 */
using UnityEngine;
using ChartboostSDK;

public class KickToNextPuzzle : MonoBehaviour
{
	void Start ()
	{
		if (SaveData.current.level >= Challenge.lists[SaveData.mode].Length)
		{
			Application.LoadLevel("OfferWall");
		}
		else
		{
			KickToNextLogicalDestination(true);
		}
	}

	public static void KickToNextLogicalDestination(bool ads_allowed)
	{
		// Multiples of 9 go to the Advertisement scene while Advertisement.idx is under 5, for
		// example level 18 with idx 2.
		if (Advertisement.idx < 5 && SaveData.current.level % 9 == 0)
		{
			Application.LoadLevel("Advertisement");
			return;
		}

		if (SaveData.current.level % 100 == 0)
		{
			Advertisement.idx = 0;
		}

		bool show_ad = ads_allowed && SaveData.current.level % 3 == 0;

		if (show_ad && Chartboost.hasInterstitial(CBLocation.LevelComplete))
		{
			Chartboost.showInterstitial(CBLocation.LevelComplete);
		}
		else
		{
			Application.LoadLevel(
				SaveData.current.level >= SaveData.max
				&& !SaveData.deluxe
				? "Wall" : "Effects"
				);
			if (!Chartboost.hasInterstitial(CBLocation.LevelComplete))
			{
				Chartboost.cacheInterstitial(CBLocation.LevelComplete);
			}
		}
	}
}
