/*
 * Turns a bet amount into a companion target and a prize for the betting screen. GenerateBetValues
 * builds a rising list of bet thresholds and per-extra-companion bonuses from configuration
 * values. SetCurrentBet, ModifyBet and SetMinimumBet clamp the bet, then look up the target in
 * those thresholds and scale the prize. Start reads the configuration and then builds the
 * thresholds for level 1 with a cap of 20 companions.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Handles the betting solution and generates the list of betting values for the CompanionBetting-Screen.
/// </summary>
public class BetManager : MonoSingleton<BetManager>
{

  //Parameters for the formular
  public int betFirstTreshold;
  public float betGrowthPerCompanion;
  public float betGrowthPerLevel;
  public float extraHeroBonusPercentage;
  public float betPrizeMultiplier;

  public List<float> betRanges;
  public List<int> extraHeroReward;

  public bool betSkipped = false;


  int currentBet;
  int currentCompanionTarget;
  int currentPrize;

  float betInterval;
  int minCompanionBet;
  int maxCompanionBet;
  int maxPalCount; 

	void Awake () 
  {
    betRanges = new List<float>();
    extraHeroReward = new List<int>();
    // The target stays at the base of 10 companions until a bet is set.
    currentCompanionTarget = 10;
    
  }
	
	void Start () 
  {
    betFirstTreshold = MonoSingleton<ConfigurationManager>.Instance.GetInt("betFirstTreshold");
    betGrowthPerCompanion = MonoSingleton<ConfigurationManager>.Instance.GetFloat("betGrowthPerCompanion");
    betGrowthPerLevel = MonoSingleton<ConfigurationManager>.Instance.GetFloat("betGrowthPerLevel");
    extraHeroBonusPercentage = MonoSingleton<ConfigurationManager>.Instance.GetFloat("extraHeroBonusPercentage");
    betPrizeMultiplier = MonoSingleton<ConfigurationManager>.Instance.GetFloat("betPrizeMultiplier");

    GenerateBetValues(1, 20);
	}

  #region Getter

  public int GetMinBet()
  {
    return Mathf.Max(0, minCompanionBet);
  }

  public int GetMaxBet()
  {
    // The upper limit is the last threshold, lowered to the player's total currency when they hold
    // less.
    return Mathf.Min(maxCompanionBet, MonoSingleton<StoreService>.Instance.GetTotalCurrency());
  }

  public int GetCurrentBet()
  {
    return currentBet;
  }

  public int GetCompanionTarget()
  {
    return currentCompanionTarget;
  }

  public int GetCurrentPrize(int extraPals)
  {
    // extraPals must be below the reward count, which is maxPalCount - 9 for caps above 10 and 2
    // otherwise; a larger index makes the list indexer throw ArgumentOutOfRangeException.
    return currentPrize + extraHeroReward[extraPals];
  }

  public int GetCurrentPrizeScore(int extraPals)
  {
    return GetCurrentPrize(extraPals);
  }

  #endregion

  #region Setter

  public void ModifyBet(int amountToChange)
  {
    SetCurrentBet(currentBet + amountToChange);
  }

  public void SetCurrentBet(int newBet)
  {
    // Target and prize are computed from the clamped bet, not the requested one, and both are
    // recomputed on every change.
    currentBet = Mathf.Clamp(newBet, GetMinBet(), GetMaxBet());
    currentCompanionTarget = CalculateCompanionsForBet(currentBet);
    currentPrize = CalculatePrizeForBet(currentBet);
  }

  public void SetMinimumBet()
  {
    currentBet = GetMinBet();
    currentCompanionTarget = CalculateCompanionsForBet(currentBet);
    currentPrize = CalculatePrizeForBet(currentBet);
  }

  #endregion

  #region Calculation 

  int CalculateCompanionsForBet(int bet)
  {
    int companionCount = 10;
    // Bets at or below the minimum of 0 keep the base of 10 companions.
    if (bet <= minCompanionBet)
    {
      return 10;
    }

    if (bet >= maxCompanionBet)
    {
      return Mathf.Min(20, maxPalCount);
    }

    // Otherwise the target is 10 plus the index of the first threshold above the bet; thresholds
    // 100 and 158 give 10 for a bet of 50 and 11 for a bet of 120. A match is always found,
    // because the bet is below the rounded last threshold here.
    for (int i = 0; i < betRanges.Count; i++)
    {
      if (bet < Mathf.RoundToInt(betRanges[i]))
      {
        companionCount += i;
        break;
      }
      else
      {
        continue;
      }
    }

    return companionCount;
  }

  int CalculatePrizeForBet(int bet)
  {
    // For example, a bet of 150 with a multiplier of 1.5 gives a prize of 225.
    return Mathf.RoundToInt(bet * betPrizeMultiplier);
  }

  public void GenerateBetValues(int levelNumber, int maxPalCount)
  {
    betRanges.Clear();
    extraHeroReward.Clear();

    this.maxPalCount = maxPalCount;

    // The first threshold is betFirstTreshold raised to betGrowthPerLevel^(level - 1), so level 1
    // gives betFirstTreshold itself.
    betRanges.Add(Mathf.Pow(betFirstTreshold, Mathf.Pow(betGrowthPerLevel, levelNumber - 1)));
    // Reward slot 0 means no extra companions; slot n holds the bonus percentage of threshold n -
    // 1.
    extraHeroReward.Add(0);
    extraHeroReward.Add(Mathf.RoundToInt(betRanges[0] * extraHeroBonusPercentage));

    // Each further threshold is the previous one raised to betGrowthPerCompanion; with a cap of 20
    // the loop adds 9, giving 10 thresholds and 11 reward slots.
    for (int i = 1; i < maxPalCount - 10; i++)
    {
      betRanges.Add(Mathf.Pow(betRanges[i - 1], betGrowthPerCompanion));
      if (i < maxPalCount - 10)
      {
        extraHeroReward.Add(Mathf.RoundToInt(betRanges[i] * extraHeroBonusPercentage));
      }
    }
    minCompanionBet = 0;
    // The last threshold becomes the top bet, where the target reaches the cap.
    maxCompanionBet = Mathf.RoundToInt(betRanges[betRanges.Count - 1]);

  }

  #endregion

}
