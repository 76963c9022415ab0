/*
 * Drives the bet screen through BetManager. Each refresh resets the bet to its minimum, then reads
 * the bet, companion target and prize, writes them to the labels and enables whichever arrows can
 * still move the bet. ModifyCandyBet changes the bet and then repeats the same read, label and
 * arrow steps, so the display keeps following BetManager's state.
 */
using UnityEngine;

public class BettingPanel : GUIPanelBase 
{	
	public UILabel candyCountLabel;
	public UILabel companionCountLabel;
	public UILabel prizeCountLabel;
	public GameObject leftArrow;
	public GameObject rightArrow;

	private int candyBet;
	private int companionCount;
	private int prizeCount;
	
	protected override void UpdatePanelInfo()
	{
		MonoSingleton<BetManager>.Instance.SetMinimumBet();
		UpdateValues();
		UpdateLabels();
		UpdateArrows();
	}

	protected override void OnActivate ()
	{
		EventManager<FTUE_EVENTS>.Broadcast("SNAKE.FTUE_EVENT", FTUE_EVENTS.BET_WELCOME, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	public void ModifyCandyBet(int candyAmount)
	{
		MonoSingleton<BetManager>.Instance.ModifyBet(candyAmount);
		UpdateValues();
		UpdateLabels();
		UpdateArrows();
	}
	
	void UpdateValues()
	{
		candyBet = MonoSingleton<BetManager>.Instance.GetCurrentBet();
		companionCount = MonoSingleton<BetManager>.Instance.GetCompanionTarget();
		prizeCount = MonoSingleton<BetManager>.Instance.GetCurrentPrize(0);
	}
	
	void UpdateLabels()
	{	
		candyCountLabel.text = candyBet.ToString();
		companionCountLabel.text = companionCount.ToString();
		prizeCountLabel.text = prizeCount.ToString();
	}
	
	void UpdateArrows()
	{
		// At or below the minimum the left arrow is disabled, and at or above the maximum the
		// right one is, so both are off when the minimum equals the maximum.
		if(candyBet <= MonoSingleton<BetManager>.Instance.GetMinBet())
		{
			leftArrow.GetComponent<BetChangeButton>().Disable();
		}
		else
		{
			leftArrow.GetComponent<BetChangeButton>().Enable();
		}
		
		if(candyBet >= MonoSingleton<BetManager>.Instance.GetMaxBet())
		{
			rightArrow.GetComponent<BetChangeButton>().Disable();
		}
		else
		{
			rightArrow.GetComponent<BetChangeButton>().Enable();
		}
	}
}
