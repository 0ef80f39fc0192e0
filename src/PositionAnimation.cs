/*
 * Plays a reward animation in which copies of a coin or diamond image appear at a start point and
 * fly one by one to an end point. Each arrival raises the shown total by one and plays a sound.
 * GenerateCoin appends the copies to a shared list, which the coroutine then walks and clears.
 * After that the profile is refreshed, bonus panels are reset and the current panel closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class PositionAnimation : MonoBehaviour {

	public static PositionAnimation instance;
	public GameObject coinImage,diamondImage;
	public AudioClip coinAudioClip, moveCoinCenterAudioClip;
	public  List<GameObject> coinPrefabList, diamondPrefabList;
	public GameObject upperProfilePanelCoinObjectRef, upperProfilePanelDiamondObjectRef;
	public Text upperProfilePanelCoinTextRef, upperProfilePanelDiamondTextRef;
	// Use this for initialization
	void Awake () 
	{
		instance = this;
	}

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Responsible to spawn coin or diamonds
	/// </summary>
	/// <param name="isDoCoinAnimation">Do coin animation or diamond</param>
	/// <param name="Coin">Number of coin or diamond</param>
	/// <param name="GeneratePosition">Spawn position</param>
	private void GenerateCoin(bool isDoCoinAnimation, int Coin,Vector3 GeneratePosition)
	{
		GameObject coin;
		for (int i = 0; i < Coin; i++) {
			if(!isDoCoinAnimation)
			{
				coin = Instantiate (diamondImage);
				// Passing false keeps the copy's local layout under the template's parent.
				coin.transform.SetParent (diamondImage.transform.parent, false);
				diamondPrefabList.Add (coin);

			}
			else
			{
				coin = Instantiate (coinImage);
				coin.transform.SetParent (coinImage.transform.parent, false);

				coinPrefabList.Add (coin);
			}

			coin.transform.position = GeneratePosition;
			coin.transform.localScale = new Vector3(0.2f,0.2f,0.2f);
			LeanTween.scale(coin,Vector3.one,0.2f);
			// Instantiate copies the template's active state, so each copy is switched on here.
			coin.SetActive (true);
		}
	}

	public IEnumerator GetCoinsRewardAnimation(bool isDoCoinAnimation,int count, Vector3 StartPosition, Vector3 EndPosition)
	{
		GenerateCoin (isDoCoinAnimation, count, StartPosition);
		SoundManager.instance.PlaySound (moveCoinCenterAudioClip);
		yield return new WaitForSeconds (0.2f);
		for (int j = 0; j < coinPrefabList.Count; j++) 
		{
			LeanTween.move (coinPrefabList [j], EndPosition, 0.5f).setEaseLinear ().setOnComplete (() => {
				// Thousands separators are stripped before parsing; text that still fails to parse
				// lands in the catch block, which only logs.
				string currentCoinDisplayed = upperProfilePanelCoinTextRef.text.Replace(",", string.Empty);
				try {
					long newCoinAmount = Convert.ToInt64( currentCoinDisplayed );
					newCoinAmount++;

					// Example: shown 98, stored total 100, five coins. The first two arrivals show
					// 99 and 100, and after that the text stays at 100.
					if (newCoinAmount <= Convert.ToInt64(MultiPlayerManager.myData.userCoin)) 
					{
						upperProfilePanelCoinTextRef.text = "" + newCoinAmount;
					}
				} catch (Exception e) {
					UIManager.instance.PrintCustomExceptionMessageForInformation("PositionAnimation", "GetCoinsRewardAnimation", "100", "Into Catch Block = " + e.ToString());
				}

				SoundManager.instance.PlaySound (coinAudioClip);

			}).setDestroyOnComplete (true);
			// Copies leave 0.07 seconds apart, and each destroys itself when its 0.5-second move
			// ends.
			yield return new WaitForSeconds (0.07f);	
		}
		// Clearing drops references to copies that their tweens are about to destroy, so the next
		// run starts with an empty list.
		coinPrefabList.Clear ();

		// Runs right after the last copy starts moving, before that copy lands.
		UIManager.instance.SetUserProfileData ();
		yield return new WaitForSeconds (0.2f);

		if(UIManager.instance.dailyBonusPanelParent.activeSelf)
		{
			MainMenuCanvas.instance.ResetDailyBonusPanelThings();
		}

		if(UIManager.instance.rewardsCollectionPanelParent.activeSelf)
		{
			GameObject MagicChestImage = UIManager.instance.referralBonusPanelParent.transform.Find ("Panel_ReferralBonus/Panel_MegicChestParent/Image_MegicChestBackRotationChip").gameObject;
			MainMenuCanvas.instance.DoDailyBonusAndRewardsMagicChestBackChipAnimation (false,MagicChestImage);
		}

		UIManager.instance.CloseCurrentActivePanel ();

	}


	public IEnumerator GetDiamondsRewardAnimation(bool isDoCoinAnimation, int count, Vector3 StartPosition, Vector3 EndPosition)
	{
		GenerateCoin (isDoCoinAnimation, count, StartPosition);;
		SoundManager.instance.PlaySound (moveCoinCenterAudioClip);
		yield return new WaitForSeconds (0.2f);
		for (int j = 0; j < diamondPrefabList.Count; j++) 
		{
			LeanTween.move (diamondPrefabList [j], EndPosition, 0.5f).setEaseLinear ().setOnComplete (() => {
				int currentDiamonds = Convert.ToInt32(upperProfilePanelDiamondTextRef.text);
				currentDiamonds++;

				// Same cap as the coin path, checked against userDiamonds.
				if (currentDiamonds <= int.Parse (MultiPlayerManager.myData.userDiamonds)) 
				{
					upperProfilePanelDiamondTextRef.text = "" + currentDiamonds;

				}
				SoundManager.instance.PlaySound (coinAudioClip);

			}).setDestroyOnComplete (true);
			yield return new WaitForSeconds (0.07f);	
		}
		diamondPrefabList.Clear ();

		UIManager.instance.SetUserProfileData ();
		yield return new WaitForSeconds (0.2f);

		if(UIManager.instance.dailyBonusPanelParent.activeSelf)
		{
			MainMenuCanvas.instance.ResetDailyBonusPanelThings();
		}

		UIManager.instance.CloseCurrentActivePanel ();
	}
}
