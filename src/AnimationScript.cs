/*
 * Pops four coin images in at the positions in coinPosition and slides them to the centre. It then
 * flies the coins of every AnimationScript in player to one fixed point, destroying each coin on
 * arrival. The player list must hold four entries, each with a coinList filled by its own
 * playerCoins run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnimationScript : MonoBehaviour {

	public AudioSource coinAudio;
	public AudioSource moveCoinCenterAudio;
	public List<GameObject> coinList;
	public List<Vector2> coinPosition;
	public List<GameObject> player;
	public List<Vector2> centerPosition;
	// Use this for initialization
	void Start () {
		
	}

	void playerCoins()
	{
		// coinPosition must hold at least four entries. coinList is cleared first, so it holds
		// this run's four coins and not those an earlier run destroyed.
		coinList.Clear();
		for(int i=0;i < 4;i++)
		{
			
			GameObject coin = Instantiate(PositionAnimation.instance.coinImage);
			coin.transform.SetParent(transform.parent);
			coinList.Add(coin);
			coin.GetComponent<RectTransform>().anchoredPosition3D = coinPosition[i];
			coin.transform.localScale = new Vector3(0.2f,0.2f,0.2f);
			// Each coin grows from a fifth of its size to full size over 0.2 seconds.
			LeanTween.scale(coin,Vector3.one,0.2f);
		}
	}

	IEnumerator StartCoinAnim(){
		playerCoins();
		yield return new WaitForSeconds(0.3f);
			for(int i=0;i < 4;i++)
			{
				moveCoinCenterAudio.Play();
				LeanTween.move(coinList[i].GetComponent<RectTransform>(),new Vector3(0,0,0),0.9f).setEaseOutCubic();
			}

		yield return new WaitForSeconds(1f);
		
			// Loops over this object's coin count but moves player j's coin i, one every 0.13
			// seconds, so each player needs at least as many coins as this object.
			for(int i=0;i < coinList.Count;i++)
			{
				for(int j = 0;j < 4;j++)
				{
					coinAudio.Play();
					LeanTween.move(player[j].GetComponent<AnimationScript>().coinList[i].GetComponent<RectTransform>(),new Vector3(-117,390,0),0.9f).setEaseLinear().setDestroyOnComplete(true);
					yield return new WaitForSeconds(0.13f);
				}
			}
	}

	IEnumerator StartCoinAnimation(){
		yield return new WaitForSeconds(3f);
		playerCoins();
		yield return new WaitForSeconds(0.3f);
			for(int i=0;i < 4;i++)
			{
				moveCoinCenterAudio.Play();
			}

		yield return new WaitForSeconds(1f);
		
			for(int i=0;i < 4;i++)
			{
				// All coins of one player leave together; the 0.1-second pause comes between
				// players.
				for(int j = 0;j < coinList.Count;j++)
				{
					coinAudio.Play();
					LeanTween.move(player[i].GetComponent<AnimationScript>().coinList[j].GetComponent<RectTransform>(),new Vector3(-117,390,0),0.8f).setEaseLinear().setDestroyOnComplete(true);
				}
				yield return new WaitForSeconds(0.1f);
			}
	}
}
