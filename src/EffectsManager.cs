/*
 * Spawns a prefab at a world position, tints its SpriteRenderer and destroys it after a delay:
 * half a second for a step effect, two seconds for a win effect. instance points at whichever
 * component ran Awake last.
 */
using UnityEngine;

public class EffectsManager : MonoBehaviour {
	public static EffectsManager instance;
	public GameObject effectPrefab,winEffectPrefab;

	void Awake()
	{
		instance = this;
	}

	public void PlayPlayerStepEffect(Color effectColor,Vector3 effectPosition)
	{
		GameObject effect = Instantiate (effectPrefab, effectPosition, Quaternion.identity);
		effect.GetComponent<SpriteRenderer> ().color = effectColor;
		Destroy (effect, 0.5f);

	}

	public void PlayPlayerWinEffect(Color effectColor,Vector3 effectPosition)
	{
		GameObject effect = Instantiate (winEffectPrefab, effectPosition, Quaternion.identity);
		effect.GetComponent<SpriteRenderer> ().color = effectColor;
		Destroy (effect, 2f);
	}
}
