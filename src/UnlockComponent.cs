/*
 * Plays the unlock of a pal portrait. StartAnimation loads the portrait and shakes the lock with
 * growing strength, then splits the lock apart while fading the lock and cover and bringing in the
 * light rays. Each step chains to the next through iTween callbacks named by string, all set to
 * ignore time scale. SetAlreadyUnlocked skips straight to the end state, with the cover hidden and
 * the lock off.
 */
using UnityEngine;
using System.Collections;

public class UnlockComponent : MonoBehaviour 
{	
	public GameObject lockObject;
	public GameObject lockTopSubObject;
	public GameObject lockBottomSubObject;
	public GameObject baseSprite;
	public GameObject coverSprite;
	public GameObject lightRays;

	public float minShake;
	public float maxShake = 8;
	public bool animate;
	private bool shakeLock;
	private float shakeAmount;

	private Hashtable animationOptions;

	void Awake()
	{
		animationOptions = new Hashtable();

		// The rays start hidden and only appear during the lock fade.
		lightRays.GetComponent<UITexture>().alpha = 0;
	}

	void Update()
	{
		if(shakeLock)
		{
			// Each frame the lock jumps to a random point within shakeAmount of its origin, so the
			// shake grows as shakeAmount rises.
			lockObject.transform.localPosition = Random.insideUnitSphere * shakeAmount;
		}
	}

	public void SetAlreadyUnlocked()
	{
		coverSprite.GetComponent<UISprite>().alpha = 0;
		SetPalPortrait();
		lockObject.SetActive(false);
	}

	public void StartAnimation()
	{
		SetPalPortrait();
		AnimateLock();
	}

	void SetPalPortrait()
	{
		string palID = MonoSingleton<GameManager>.Instance.GetUnlockablePalIdString();

		baseSprite.GetComponent<UITexture>().mainTexture = MonoSingleton<StoreService>.Instance.GetPalPortraitTexture(palID);
	}

	void AnimateLock()
	{
		shakeLock = true;


		animationOptions.Clear();
		// shakeAmount climbs linearly from minShake to maxShake (8 by default) over 1.5 s, and
		// then AnimateLockBreak runs.
		animationOptions.Add("from", minShake);
		animationOptions.Add("to", maxShake);
		animationOptions.Add("time", 1.5f);
		animationOptions.Add("easetype", iTween.EaseType.linear);
		animationOptions.Add("onupdate", "UpdateLockShake");
		animationOptions.Add("onupdatetarget", gameObject);
		animationOptions.Add("oncomplete", "AnimateLockBreak");
		animationOptions.Add("oncompletetarget", gameObject);
		animationOptions.Add("ignoretimescale", true);
		iTween.ValueTo(this.gameObject, animationOptions);
	}
	void UpdateLockShake(float newVal)
	{
		shakeAmount = newVal;
	}

	void AnimateLockBreak()
	{
		// Ending the shake stops Update from moving the lock while its halves move apart.
		shakeLock = false;
		float duration = 2.0f;

		animationOptions.Clear();
		animationOptions.Add("y", 0.25f);
		animationOptions.Add("time", duration);
		animationOptions.Add("islocal", true);
		animationOptions.Add("easetype", iTween.EaseType.easeOutExpo);
		animationOptions.Add("ignoretimescale", true);
		iTween.MoveBy(lockTopSubObject.gameObject, animationOptions);

		animationOptions.Clear();
		animationOptions.Add("y", -0.25f);
		animationOptions.Add("time", duration);
		animationOptions.Add("islocal", true);
		animationOptions.Add("easetype", iTween.EaseType.easeOutExpo);
		animationOptions.Add("ignoretimescale", true);
		iTween.MoveBy(lockBottomSubObject.gameObject, animationOptions);

		animationOptions.Clear();
		animationOptions.Add("from", 1.0f);
		animationOptions.Add("to", 0);
		// The fade takes 1.5 s (0.75 of duration), so it ends before the 2 s split is over.
		animationOptions.Add("time", duration * 0.75f);
		animationOptions.Add("easetype", iTween.EaseType.linear);
		animationOptions.Add("onupdate", "UpdateLockAlpha");
		animationOptions.Add("onupdatetarget", gameObject);
		animationOptions.Add("ignoretimescale", true);
		iTween.ValueTo(this.gameObject, animationOptions);
	
	}

	void UpdateLockAlpha(float newValue)
	{
		lockObject.GetComponent<UIWidget>().alpha = newValue;
		UpdateCoverSpriteAlpha(newValue);
		// The rays brighten as the lock fades: when the lock alpha is 1 the rays are at -0.2, at
		// 0.5 they are at 0.3, and at 0 they reach 0.8.
		UpdateLightRaysAlpha(0.8f - newValue);
	}

	void UpdateCoverSpriteAlpha(float newValue)
	{
		coverSprite.GetComponent<UISprite>().alpha = newValue;
	}

	void UpdateLightRaysAlpha(float newValue)
	{
		lightRays.GetComponent<UITexture>().alpha = newValue;
	}
}
