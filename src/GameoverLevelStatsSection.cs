/*
 * Plays the animated score tally for a failed level as a chain of iTween callbacks. Animate calls
 * ShowNextSection, which slides the grid to the next section and, when the slide completes,
 * invokes the next method named in orderedFunctionList. Each Animate*Score method tweens a number
 * from 0 and pushes every intermediate value into the GameOverPanel, and each Finish* method makes
 * its label pop before calling ShowNextSection again. FinishCandyScore sets no completion
 * callback, so the chain stops after the third section. A single options Hashtable is shared by
 * every step and cleared before each one is built.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameoverLevelStatsSection : MonoBehaviour
{	
	public GameOverPanel gameOverPanel;
	
	public GameObject levelScoreGO;
	public GameObject bonusScoreGO;
	public GameObject candyScoreGO;
	public GameObject endSectionGridGO;
	public ParticleSystem candyParticles;
	
	/// <summary>
	/// Shared by every tween in the chain and cleared before each use.
	/// </summary>
	private Hashtable animationOptions;
	private UILabel levelScoreLabel;
	private UILabel bonusScoreLabel;
	private UILabel candyScoreLabel;
	/// <summary>
	/// Stays at -1 before the first section, so the first increment selects index 0.
	/// </summary>
	private int currentEndSection;
	/// <summary>
	/// iTween invokes these methods by name, so each entry must match a method name exactly, and
	/// the list order sets the section order.
	/// </summary>
	private List<string> orderedFunctionList;
	
	private int previousCandyCount;
	private int newCandyCount;
	/// <summary>
	/// Holds the previous tween values so that absolute tween values can be turned into the deltas
	/// the panel adds.
	/// </summary>
	private int lastScoreValue;
	private float lastCandyValue;
	
	// Use this for initialization
	void Awake() 
	{
		// Built before the labels are cached and Reset runs, because Reset clears this table and
		// writes to the labels.
		animationOptions = new Hashtable();
		levelScoreLabel = levelScoreGO.GetComponent<UILabel>();
		bonusScoreLabel = bonusScoreGO.GetComponent<UILabel>();
		candyScoreLabel = candyScoreGO.GetComponent<UILabel>();
		
		orderedFunctionList = new List<string>();
		orderedFunctionList.Add("AnimateLevelScore");	
		orderedFunctionList.Add("AnimateBonusScore");	
		orderedFunctionList.Add("AnimateCandyScore");
		
		// Reset leaves the candy label and the stored last values untouched.
		Reset();
	}
	
	
	/// <summary>
	/// Each call advances one section; after Reset, the first call shows section 0.
	/// </summary>
	public void Animate()
	{
		ShowNextSection();
	}
	
	private void Reset()
	{
		animationOptions.Clear();
		
		levelScoreLabel.text = "0";
		bonusScoreLabel.text = "0";
		currentEndSection = -1;
	}
		
	private void ShowNextSection()
	{
		currentEndSection++;
		
		animationOptions.Clear();
		// Offsets are local and step by one section width: section 0 sits at 0, section 1 at -350
		// and section 2 at -700.
		animationOptions.Add("x", -350 * currentEndSection);
		animationOptions.Add("islocal", true);
		animationOptions.Add("time", .5f);
		animationOptions.Add("easetype", iTween.EaseType.easeInOutQuad);
		animationOptions.Add("oncomplete", orderedFunctionList[currentEndSection]);
		animationOptions.Add("oncompletetarget", gameObject);
		// Keeps the slide running even while Time.timeScale is 0.
		animationOptions.Add("ignoretimescale", true);
		iTween.MoveTo(endSectionGridGO, animationOptions);
	}
	
	private void AnimateLevelScore()
	{
		animationOptions.Clear();
		animationOptions.Add("from", 0);
		// The score runs from 0 to the final level score over 3 seconds, with UpdateLevelScore
		// receiving each intermediate value.
		animationOptions.Add("to", MonoSingleton<GameManager>.Instance.GetLevelScore());
		animationOptions.Add("time", 3f);
		animationOptions.Add("easetype", iTween.EaseType.easeInOutSine);
		animationOptions.Add("onupdate", "UpdateLevelScore");
		animationOptions.Add("onupdatetarget", gameObject);
		animationOptions.Add("oncomplete", "FinishLevelScore");
		animationOptions.Add("oncompletetarget", gameObject);
		animationOptions.Add("ignoretimescale", true);
		iTween.ValueTo(gameObject, animationOptions);
	}
	
	private void FinishLevelScore()
	{
		animationOptions.Clear();
		animationOptions.Add("x", 1.5f);
		animationOptions.Add("y", 1.5f);
		animationOptions.Add("time", 1f);
		animationOptions.Add("oncomplete", "ShowNextSection");
		animationOptions.Add("oncompletetarget", gameObject);
		animationOptions.Add("easetype", iTween.EaseType.easeOutExpo);
		animationOptions.Add("ignoretimescale", true);
		// The label scales down from 1.5 times its size to its normal size, and the next section
		// starts only once that pop finishes.
		iTween.ScaleFrom(levelScoreGO, animationOptions);
	}
	
	private void UpdateLevelScore(float newValue)
	{
		int val = (int) newValue;
		levelScoreLabel.text = val.ToString();
		// Sends the absolute value, which replaces the panel's total; the bonus and candy paths
		// send deltas instead.
		gameOverPanel.UpdateLevelScore(val);
	}
	
	private void AnimateBonusScore()
	{
		animationOptions.Clear();
		animationOptions.Add("from", 0);
		// With both ends at 0, every bonus delta is 0 and the panel score is unchanged, though the
		// chain still waits 3 seconds.
		animationOptions.Add("to", 0);
		animationOptions.Add("time", 3f);
		animationOptions.Add("easetype", iTween.EaseType.easeInOutSine);
		animationOptions.Add("onupdate", "UpdateBonusScore");
		animationOptions.Add("onupdatetarget", gameObject);
		animationOptions.Add("oncomplete", "FinishBonusScore");
		animationOptions.Add("oncompletetarget", gameObject);
		animationOptions.Add("ignoretimescale", true);
		iTween.ValueTo(gameObject, animationOptions);
	}
	
	private void UpdateBonusScore(float newValue)
	{
		int val = (int) newValue;
		// Traced example: a previous value of 120 and a new value of 150 add 30; lastScoreValue
		// starts at 0, matching the tween's "from".
		int change = val - lastScoreValue;
		lastScoreValue = val;
		bonusScoreLabel.text = val.ToString();
		gameOverPanel.AddLevelScore(change);
	}
	
	private void FinishBonusScore()
	{
		animationOptions.Clear();
		animationOptions.Add("x", 1.5f);
		animationOptions.Add("y", 1.5f);
		animationOptions.Add("time", 1f);
		animationOptions.Add("oncomplete", "ShowNextSection");
		animationOptions.Add("oncompletetarget", gameObject);
		animationOptions.Add("easetype", iTween.EaseType.easeOutExpo);
		animationOptions.Add("ignoretimescale", true);
		iTween.ScaleFrom(bonusScoreGO, animationOptions);
	}
	
	private void AnimateCandyScore()
	{
		float requiredCandyValue = MonoSingleton<GameManager>.Instance.collectedCandy;
		
		// The particles start together with the candy count-up.
		candyParticles.GetComponent<ParticleController>().Play();
		
		animationOptions.Clear();
		animationOptions.Add("from", 0);
		animationOptions.Add("to", requiredCandyValue);
		// easeInSine starts slowly and speeds up towards the end of the 5.5 seconds.
		animationOptions.Add("time", 5.5f);
		animationOptions.Add("easetype", iTween.EaseType.easeInSine);
		animationOptions.Add("onupdate", "UpdateCandyScore");
		animationOptions.Add("onupdatetarget", gameObject);
		animationOptions.Add("oncomplete", "FinishCandyScore");
		animationOptions.Add("oncompletetarget", gameObject);
		animationOptions.Add("ignoretimescale", true);
		iTween.ValueTo(gameObject, animationOptions);
	}
	
	private void UpdateCandyScore(float newValue)
	{
		// Deltas stay as floats, so their sum equals the final value: values 2.4 and then 5.1 send
		// 2.4 and 2.7, and the panel's total of 5.1 shows "5".
		float change = newValue - lastCandyValue;
		lastCandyValue = newValue;
		candyScoreLabel.text = ((int)newValue).ToString();
		gameOverPanel.AddCandyScore(change);
	}
	
	/// <summary>
	/// No completion callback is set, so the section chain ends here.
	/// </summary>
	private void FinishCandyScore()
	{
		animationOptions.Clear();
		animationOptions.Add("x", 1.5f);
		animationOptions.Add("y", 1.5f);
		animationOptions.Add("time", 1f);
		animationOptions.Add("easetype", iTween.EaseType.easeOutExpo);
		animationOptions.Add("ignoretimescale", true);
		iTween.ScaleFrom(candyScoreGO, animationOptions);
	}
}
