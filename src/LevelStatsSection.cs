/*
 * Plays the stat sequence of the level-complete screen, tweening numbers with iTween and feeding
 * the increments into levelCompletePanel's totals. Animate resets state, starts the level-score
 * and candy/energy count-ups, and at once starts the first phase of orderedFunctionList. Those
 * phases (ghosts, bet, treasure, unlock) then run one after another, because the last tween of
 * each phase names StartNextAnimation as its oncomplete. Each step names its successor by string,
 * through iTween callbacks or SendMessage, so the chain is held together only by those names. All
 * tweens share the animationOptions table, which each step clears and refills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelStatsSection : MonoBehaviour
{

    public LevelCompletePanel levelCompletePanel;
    public ParticleSystem candyParticles;
    public GameObject levelScoreGO;
    public GameObject candyScoreGO;
    public GameObject ghostScoreComponent;
    public GameObject ghostNonStickyComponent;
    public GameObject ghostScoreGO;
    public UILabel ghostLabel;
    public StatGhostGrid ghostGrid;
    public GameObject betComponent;
    public GameObject betNonStickyComponent;
    public GameObject betCurrentCompanionGO;
    public GameObject betTargetCompanionGO;
    public GameObject rewardGO;
    public GameObject treasureNonStickyComponent;
    public TreasureStatComponent treasureStatComponent;
    public GameObject unlockComponentGO;
    public UnlockComponent unlockComponent;

    /// <summary>
    /// Reused by every tween step. Each builder clears it first so keys from the previous tween do
    /// not leak in, and because Hashtable.Add throws on a duplicate key.
    /// </summary>
    Hashtable animationOptions;
    /// <summary>
    /// Index into orderedFunctionList of the running phase; -1 after Reset so the first
    /// StartNextAnimation picks index 0.
    /// </summary>
    int animationIndex;

    //GhostInfo
    int displayedGhostNumber;
    /// <summary>
    /// Read from GameManager in Reset: totalGhostValue sizes the ghost grid and label, and
    /// ghostsCollected is the end value of the ghost count-up.
    /// </summary>
    int totalGhostValue;
    int ghostsCollected;
    /// <summary>
    /// Bet prize worked out in FinishBetScore and counted into the score by UpdateBetReward.
    /// </summary>
    int finalReward;

    //Treasure
    int treasurePercentage;
    /// <summary>
    /// Treasure maxima read from the level data, and the rewards derived from them and
    /// treasurePercentage in AnimateTreasureScore2.
    /// </summary>
    float totalCandyTreasure;
    float totalEnergyTreasure;
    float candyTreasureReward;
    float energyTreasureReward;

    //Ordered Animations
    List<String> orderedFunctionList;

    /// <summary>
    /// Previous tween values, so each onupdate callback adds only the change since its last call.
    /// </summary>
    float lastScoreValue;
    float lastCandyValue;
    float lastEnergyValue;
    int currentGhostNumber;
    int lastGhostScoreValue;
    int currentCompanionNumber;
    int targetCompanionNumber;
    int lastBetRewardValue;

    int lastCandyRewardValue;
    int lastEnergyRewardValue;

    // Use this for initialization
    void Awake()
    {
        animationOptions = new Hashtable();

        // Phases in play order. The strings must match method names exactly, since
        // StartNextAnimation calls them through SendMessage.
        orderedFunctionList = new List<String>();
        orderedFunctionList.Add("AnimateGhostScore");
        orderedFunctionList.Add("AnimateBetScore");
        orderedFunctionList.Add("AnimateTreasureScore");
        orderedFunctionList.Add("AnimateUnlockable");

        Reset();
    }

    /// <summary>
    /// Starts the next animation.
    /// </summary>
    void StartNextAnimation()
    {
        // Called once by Animate and then by the last tween of each phase. Past the last entry it
        // does nothing, which ends the sequence.
        animationIndex++;

        if (animationIndex < orderedFunctionList.Count)
        {
            gameObject.SendMessage(orderedFunctionList[animationIndex]);
        }
    }

    /// <summary>
    /// Animate this instance.
    /// </summary>
    public void Animate()
    {
        // Level score and candy run alongside the first phase rather than before it, since
        // StartNextAnimation is called at once without waiting for their tweens.
        Reset();
        AnimateLevelScore();
        AnimateCandyScore();
        StartNextAnimation();
    }

    void Reset()
    {
        animationOptions.Clear();
        animationIndex = -1;
        totalGhostValue = GameManager.Instance.GetTotalButterflies();
        ghostsCollected = GameManager.Instance.collectedButterflies;

    }

    /// <summary>
    /// First Phase
    /// Animates the level score;
    /// </summary>
    void AnimateLevelScore()
    {
        animationOptions.Clear();
        animationOptions.Add("from", 0);
        animationOptions.Add("to", GameManager.Instance.GetLevelScore());
        // Scores under 100 count up in half a second; 100 or more take 3 seconds.
        if (GameManager.Instance.GetLevelScore() < 100)
        {
            animationOptions.Add("time", .5f);
        }
        else
        {
            animationOptions.Add("time", 3f);
        }
        animationOptions.Add("easetype", iTween.EaseType.easeInOutSine);
        animationOptions.Add("onupdate", "UpdateLevelScore");
        animationOptions.Add("onupdatetarget", this.gameObject);
        animationOptions.Add("oncomplete", "FinishLevelScore");
        animationOptions.Add("oncompletetarget", this.gameObject);
        // Keeps the tween running even when Time.timeScale is 0.
        animationOptions.Add("ignoretimescale", true);
        iTween.ValueTo(this.gameObject, animationOptions);
        AudioManager.PlaySFXAtPoint("CasinoSlotMachine 6045_64_2", Vector3.zero);
    }

    void UpdateLevelScore(float newValue)
    {
        // Example: callbacks with 0, 12.5 and 30 add 0, 12.5 and 17.5, so the panel's additions
        // sum to the tweened total.
        float difference = newValue - lastScoreValue;
        lastScoreValue = newValue;
        levelCompletePanel.AddLevelScore(difference);
    }

    void FinishLevelScore()
    {
        animationOptions.Clear();
        // ScaleFrom starts the object at 1.5 times its scale and shrinks it back, a pop when the
        // count finishes.
        animationOptions.Add("x", 1.5f);
        animationOptions.Add("y", 1.5f);
        animationOptions.Add("time", 1f);
        animationOptions.Add("easetype", iTween.EaseType.easeOutExpo);
        animationOptions.Add("ignoretimescale", true);
        iTween.ScaleFrom(levelScoreGO, animationOptions);
    }

    void AnimateCandyScore()
    {
        animationOptions.Clear();
        animationOptions.Add("from", 0);
        animationOptions.Add("to", GameManager.Instance.GetCollectedCandyTotal());

        float time;
        // The duration chosen from the candy total is reused for the energy tween so both counts
        // finish together.
        if (GameManager.Instance.GetCollectedCandyTotal() < 20)
        {
            time = 0.5f;
        }
        else
        {
            time = 3f;
        }
        animationOptions.Add("time", time);
        animationOptions.Add("easetype", iTween.EaseType.easeOutSine);
        animationOptions.Add("onupdate", "UpdateCandyScore");
        animationOptions.Add("onupdatetarget", this.gameObject);
        animationOptions.Add("oncomplete", "FinishCandyScore");
        animationOptions.Add("oncompletetarget", this.gameObject);
        animationOptions.Add("ignoretimescale", true);

        iTween.ValueTo(this.gameObject, animationOptions);

        //Energy
        animationOptions.Clear();
        animationOptions.Add("from", 0);
        animationOptions.Add("to", GameManager.Instance.collectedEnergy);
        animationOptions.Add("time", time);
        animationOptions.Add("easetype", iTween.EaseType.easeOutSine);
        animationOptions.Add("onupdate", "UpdateEnergyScore");
        animationOptions.Add("onupdatetarget", this.gameObject);
        animationOptions.Add("ignoretimescale", true);
        iTween.ValueTo(this.gameObject, animationOptions);
    }

    void UpdateCandyScore(float newValue)
    {
        float difference = newValue - lastCandyValue;
        lastCandyValue = newValue;
        levelCompletePanel.AddCandyScore(difference);
        // Collected candy also counts toward the level score.
        levelCompletePanel.AddLevelScore(difference);
    }

    void UpdateEnergyScore(float newValue)
    {
        float difference = newValue - lastEnergyValue;
        lastEnergyValue = newValue;
        levelCompletePanel.AddEnergyScore(difference);
        // Energy likewise counts toward the level score.
        levelCompletePanel.AddLevelScore(difference);
    }

    void FinishCandyScore()
    {
        animationOptions.Clear();
        animationOptions.Add("x", 1.5f);
        animationOptions.Add("y", 1.5f);
        animationOptions.Add("time", 1f);
        animationOptions.Add("easetype", iTween.EaseType.easeOutExpo);
        animationOptions.Add("ignoretimescale", true);
        iTween.ScaleFrom(candyScoreGO, animationOptions);
    }

    /// <summary>
    /// Animates the ghost score.
    /// </summary>
    void AnimateGhostScore()
    {

        // Parks the panel at local x 250 so the MoveTo below slides it in to x 0.
        ghostScoreComponent.transform.localPosition = new Vector3(250f, ghostScoreComponent.transform.localPosition.y, 0);
        ghostScoreComponent.SetActive(true);
        ghostGrid.GenerateGhostGrid(totalGhostValue);
        ghostLabel.text = string.Format("{0}/{1}", displayedGhostNumber, totalGhostValue);

        animationOptions.Clear();
        animationOptions.Add("x", 0);
        animationOptions.Add("time", 1f);
        animationOptions.Add("easetype", iTween.EaseType.easeOutCirc);
        animationOptions.Add("islocal", true);
        // iTween calls the method by this name.
        animationOptions.Add("oncomplete", "AnimateGhostScore2");
        animationOptions.Add("oncompletetarget", this.gameObject);
        animationOptions.Add("ignoretimescale", true);
        iTween.MoveTo(ghostScoreComponent.gameObject, animationOptions);
    }

    void AnimateGhostScore2()
    {
        animationOptions.Clear();
        animationOptions.Add("from", 0);
        animationOptions.Add("to", ghostsCollected);
        float time;
        // Up to 2 ghosts count in half a second, more in 2 seconds. The same time is used for the
        // ghost score tween so icons and points finish together.
        if (ghostsCollected <= 2)
        {
            time = 0.5f;
        }
        else
        {
            time = 2f;
        }
        animationOptions.Add("time", time);
        animationOptions.Add("easetype", iTween.EaseType.linear);
        animationOptions.Add("onupdate", "UpdateGhostScore");
        animationOptions.Add("onupdatetarget", this.gameObject);
        animationOptions.Add("oncomplete", "FinishGhostScore");
        animationOptions.Add("oncompletetarget", this.gameObject);
        animationOptions.Add("ignoretimescale", true);
        iTween.ValueTo(this.gameObject, animationOptions);


        //start ghost value

        animationOptions.Clear();
        animationOptions.Add("from", 0);
        animationOptions.Add("to", GameManager.Instance.GetGhostScore());
        animationOptions.Add("time", time);
        animationOptions.Add("easetype", iTween.EaseType.linear);
        animationOptions.Add("onupdate", "UpdateGhostScoreValue");
        animationOptions.Add("onupdatetarget", this.gameObject);
        animationOptions.Add("ignoretimescale", true);
        iTween.ValueTo(this.gameObject, animationOptions);


    }

    void UpdateGhostScore(float newValue)
    {
        // Adds every ghost the tweened value has passed since the last frame, even when it jumps by
        // more than one.
        while ((int)newValue > currentGhostNumber)
        {
            //Show Butterfly IN UI
            AddCollectedGhost();
            currentGhostNumber++;
            ghostGrid.AddCollectedGhost();
        }
    }

    void UpdateGhostScoreValue(float newValue)
    {
        // Only whole points go to the panel, and the fraction stays in the tween. Example: values
        // 3.7 then 5.2 add 3 then 2.
        int newValueInt = (int)newValue;
        if (newValueInt > lastGhostScoreValue)
        {
            int difference = newValueInt - lastGhostScoreValue;
            lastGhostScoreValue = newValueInt;
            levelCompletePanel.AddLevelScore(difference);
        }
    }

    void FinishGhostScore()
    {
        animationOptions.Clear();
        animationOptions.Add("x", 1.5f);
        animationOptions.Add("y", 1.5f);
        animationOptions.Add("time", 1f);
        animationOptions.Add("oncomplete", "FinishGhostScore2");
        animationOptions.Add("oncompletetarget", this.gameObject);
        animationOptions.Add("easetype", iTween.EaseType.easeOutExpo);
        animationOptions.Add("ignoretimescale", true);
        iTween.ScaleFrom(ghostScoreGO, animationOptions);

    }

    void FinishGhostScore2()
    {
        animationOptions.Clear();
        // Slides ghostNonStickyComponent, not ghostScoreComponent, to local x -250, then hands
        // over to the next phase.
        animationOptions.Add("x", -250);
        animationOptions.Add("time", .5f);
        animationOptions.Add("easetype", iTween.EaseType.easeInCirc);
        animationOptions.Add("islocal", true);
        animationOptions.Add("oncomplete", "StartNextAnimation");
        animationOptions.Add("oncompletetarget", this.gameObject);
        animationOptions.Add("ignoretimescale", true);
        iTween.MoveTo(ghostNonStickyComponent.gameObject, animationOptions);
    }

    public void AddCollectedGhost()
    {
        // Called once per counted ghost by UpdateGhostScore; the label reads counted/total, e.g.
        // 3/8.
        ++displayedGhostNumber;
        ghostLabel.text = string.Format("{0}/{1}", displayedGhostNumber, totalGhostValue);
    }



    //Bet
    void AnimateBetScore()
    {
        currentCompanionNumber = 0;
        targetCompanionNumber = MonoSingleton<BetManager>.Instance.GetCompanionTarget();
        betComponent.transform.localPosition = new Vector3(250f, betComponent.transform.localPosition.y, 0);
        betComponent.SetActive(true);
        // A skipped bet shows the panel with only a dash and goes straight to the next phase,
        // skipping the count-up and reward steps.
        if (MonoSingleton<BetManager>.Instance.betSkipped)
        {
            betComponent.GetComponent<BetStatComponent>().SetBetSkipped(10f);
        }
        else
        {
            betComponent.GetComponent<BetStatComponent>().Reset(targetCompanionNumber);
        }

        animationOptions.Clear();
        animationOptions.Add("x", 0);
        animationOptions.Add("time", 1f);
        animationOptions.Add("easetype", iTween.EaseType.easeOutCirc);
        animationOptions.Add("islocal", true);
        if (MonoSingleton<BetManager>.Instance.betSkipped)
        {
            animationOptions.Add("oncomplete", "StartNextAnimation");
        }
        else
        {
            animationOptions.Add("oncomplete", "AnimateBetScore2");
        }
        animationOptions.Add("oncompletetarget", this.gameObject);
        animationOptions.Add("ignoretimescale", true);
        iTween.MoveTo(betComponent.gameObject, animationOptions);
    }

    void AnimateBetScore2()
    {

        // The reward label shows random numbers until FinishBetScore sets the real prize.
        betComponent.GetComponent<BetStatComponent>().RandomizeReward();

        animationOptions.Clear();
        animationOptions.Add("from", 0);
        animationOptions.Add("to", GameManager.snake.GetCompanionCount());
        animationOptions.Add("time", 2f);
        animationOptions.Add("easetype", iTween.EaseType.linear);
        animationOptions.Add("onupdate", "UpdateBetScore");
        animationOptions.Add("onupdatetarget", this.gameObject);
        animationOptions.Add("oncomplete", "FinishBetScore");
        animationOptions.Add("oncompletetarget", this.gameObject);
        animationOptions.Add("ignoretimescale", true);
        iTween.ValueTo(this.gameObject, animationOptions);
    }

    void UpdateBetScore(float newValue)
    {
        // Adds at most one companion per callback. The label shows currentCompanionNumber + 1
        // because AddCollectedCompanion runs before the increment.
        if ((int)newValue > currentCompanionNumber)
        {
            //Show Companion IN UI
            AddCollectedCompanion();
            currentCompanionNumber++;
        }
    }

    void FinishBetScore()
    {
        int companionDifference = GameManager.snake.GetCompanionCount() - targetCompanionNumber;
        // A negative difference gives no prize; otherwise the surplus is clamped to 0..10 before
        // lookup. Example: 13 companions against a target of 10 asks for prize 3, and 25 against
        // 10 asks for prize 10.
        finalReward = companionDifference >= 0 ? MonoSingleton<BetManager>.Instance.GetCurrentPrize(Mathf.Clamp(companionDifference, 0, 10)) : 0;
        betComponent.GetComponent<BetStatComponent>().SetFinalReward(finalReward);
        betComponent.GetComponent<BetStatComponent>().SetFinalBetResult(companionDifference);

        animationOptions.Clear();
        animationOptions.Add("x", 1.5f);
        animationOptions.Add("y", 1.5f);
        animationOptions.Add("time", 1f);
        animationOptions.Add("oncomplete", "FinishBetScore2");
        animationOptions.Add("oncompletetarget", this.gameObject);
        animationOptions.Add("easetype", iTween.EaseType.easeOutExpo);
        animationOptions.Add("ignoretimescale", true);
        iTween.ScaleFrom(rewardGO, animationOptions);
        iTween.ScaleFrom(betCurrentCompanionGO, animationOptions);
    }

    void FinishBetScore2()
    {

        animationOptions.Clear();
        animationOptions.Add("from", 0);
        animationOptions.Add("to", (float)finalReward);
        // Prizes under 20 count in half a second, larger ones in 3 seconds.
        if (finalReward < 20)
        {
            animationOptions.Add("time", .5f);
        }
        else
        {
            animationOptions.Add("time", 3f);
        }
        animationOptions.Add("easetype", iTween.EaseType.linear);
        animationOptions.Add("onupdate", "UpdateBetReward");
        animationOptions.Add("onupdatetarget", this.gameObject);
        animationOptions.Add("oncomplete", "FinishBetScore3");
        animationOptions.Add("oncompletetarget", this.gameObject);
        animationOptions.Add("ignoretimescale", true);
        iTween.ValueTo(this.gameObject, animationOptions);

    }

    void FinishBetScore3()
    {
        animationOptions.Clear();
        animationOptions.Add("x", -250);
        animationOptions.Add("time", .5f);
        animationOptions.Add("easetype", iTween.EaseType.easeInCirc);
        animationOptions.Add("islocal", true);
        animationOptions.Add("oncomplete", "StartNextAnimation");
        animationOptions.Add("oncompletetarget", this.gameObject);
        animationOptions.Add("ignoretimescale", true);
        iTween.MoveTo(betNonStickyComponent.gameObject, animationOptions);
    }


    public void AddCollectedCompanion()
    {

        betComponent.GetComponent<BetStatComponent>().SetCurrentCompanions(currentCompanionNumber + 1);
    }

    public void UpdateBetReward(float newValue)
    {
        int newValueInt = (int)newValue;

        // lastBetRewardValue is never reset here.
        if (newValueInt > lastBetRewardValue)
        {

            // The prize goes into both the level and candy totals while the label counts down;
            // e.g. a prize of 50 at tween value 20 shows 30.
            int difference = newValueInt - lastBetRewardValue;
            lastBetRewardValue = newValueInt;
            levelCompletePanel.AddLevelScore(difference);
            levelCompletePanel.AddCandyScore(difference);
            betComponent.GetComponent<BetStatComponent>().SetFinalReward(finalReward - newValueInt);
        }
    }
    //Treasure

    void AnimateTreasureScore()
    {
        treasureStatComponent.gameObject.transform.localPosition = new Vector3(250f, treasureStatComponent.gameObject.transform.localPosition.y, 0);
        treasureStatComponent.gameObject.SetActive(true);
        treasureStatComponent.SetTreasurePercentageLabel(0);

        animationOptions.Clear();
        animationOptions.Add("x", 0);
        animationOptions.Add("time", 1f);
        animationOptions.Add("easetype", iTween.EaseType.easeOutCirc);
        animationOptions.Add("islocal", true);
        animationOptions.Add("oncomplete", "AnimateTreasureScore2");
        animationOptions.Add("oncompletetarget", this.gameObject);
        animationOptions.Add("ignoretimescale", true);
        iTween.MoveTo(treasureStatComponent.gameObject, animationOptions);
    }

    void AnimateTreasureScore2()
    {
        // The fraction becomes a whole percentage by truncation, e.g. 0.376 gives 37.
        treasurePercentage = (int)(GameManager.Instance.GetCollectedTreasurePercentage() * 100);
        totalCandyTreasure = GameManager.waveManager.gameplayData.levelData.maxTreasureCandy;
        totalEnergyTreasure = GameManager.waveManager.gameplayData.levelData.maxTreasureZzz;

        // Example: maxTreasureCandy 200 at 37 percent gives 74. The cast drops any fraction even
        // though the field is a float.
        candyTreasureReward = (int)((totalCandyTreasure * treasurePercentage) / 100);
        energyTreasureReward = (int)((totalEnergyTreasure * treasurePercentage) / 100);

        animationOptions.Clear();
        animationOptions.Add("from", 0);
        animationOptions.Add("to", treasurePercentage);
        // Up to 10 percent counts in half a second, more in 2 seconds.
        if (treasurePercentage <= 10)
        {
            animationOptions.Add("time", .5f);
        }
        else
        {
            animationOptions.Add("time", 2f);
        }
        animationOptions.Add("easetype", iTween.EaseType.linear);
        animationOptions.Add("onupdate", "UpdateTreasureScore");
        animationOptions.Add("onupdatetarget", this.gameObject);
        animationOptions.Add("oncomplete", "FinishTreasureScore");
        animationOptions.Add("oncompletetarget", this.gameObject);
        animationOptions.Add("ignoretimescale", true);
        iTween.ValueTo(this.gameObject, animationOptions);


    }

    void UpdateTreasureScore(float newValue)
    {

        int percentage = (int)newValue;

        treasureStatComponent.SetTreasurePercentageLabel(percentage);
        // Uses the float tween value so the reward labels grow smoothly with the percentage. They
        // end on the same truncated totals as the rewards, because the last value equals
        // treasurePercentage.
        treasureStatComponent.SetCandyRewardLabel((int)((totalCandyTreasure * newValue) / 100));
        treasureStatComponent.SetEnergyRewardLabel((int)((totalEnergyTreasure * newValue) / 100));

    }


    void FinishTreasureScore()
    {
        animationOptions.Clear();
        animationOptions.Add("x", 1.5f);
        animationOptions.Add("y", 1.5f);
        animationOptions.Add("time", 1f);
        animationOptions.Add("oncomplete", "FinishTreasureScore2");
        animationOptions.Add("oncompletetarget", this.gameObject);
        animationOptions.Add("easetype", iTween.EaseType.easeOutExpo);
        animationOptions.Add("ignoretimescale", true);
        iTween.ScaleFrom(treasureStatComponent.treasurePercentageLabel.gameObject, animationOptions);

    }

    void FinishTreasureScore2()
    {
        // Energy and candy rewards count down together. Only the candy tween has an oncomplete, so
        // it alone moves on to FinishTreasureScore3.
        animationOptions.Clear();
        animationOptions.Add("from", 0);
        animationOptions.Add("to", energyTreasureReward);
        if (finalReward < 3)
        {
            animationOptions.Add("time", .5f);
        }
        else
        {
            animationOptions.Add("time", 1f);
        }
        animationOptions.Add("easetype", iTween.EaseType.linear);
        animationOptions.Add("onupdate", "UpdateTreasureEnergyReward");
        animationOptions.Add("onupdatetarget", this.gameObject);
        animationOptions.Add("ignoretimescale", true);
        iTween.ValueTo(this.gameObject, animationOptions);

        animationOptions.Clear();
        animationOptions.Add("from", 0);

        animationOptions.Add("to", candyTreasureReward);
        if (finalReward < 20)
        {
            animationOptions.Add("time", .5f);
        }
        else
        {
            animationOptions.Add("time", 3f);
        }
        animationOptions.Add("easetype", iTween.EaseType.linear);
        animationOptions.Add("onupdate", "UpdateTreasureCandyReward");
        animationOptions.Add("onupdatetarget", this.gameObject);
        animationOptions.Add("oncomplete", "FinishTreasureScore3");
        animationOptions.Add("oncompletetarget", this.gameObject);
        animationOptions.Add("ignoretimescale", true);
        iTween.ValueTo(this.gameObject, animationOptions);
    }

    void FinishTreasureScore3()
    {
        animationOptions.Clear();
        animationOptions.Add("x", -250);
        animationOptions.Add("time", .5f);
        animationOptions.Add("easetype", iTween.EaseType.easeInCirc);
        animationOptions.Add("islocal", true);
        animationOptions.Add("oncomplete", "StartNextAnimation");
        animationOptions.Add("oncompletetarget", this.gameObject);
        animationOptions.Add("ignoretimescale", true);
        iTween.MoveTo(treasureNonStickyComponent.gameObject, animationOptions);
    }

    void UpdateTreasureCandyReward(float newValue)
    {
        int newValueInt = (int)newValue;
        if (newValueInt > lastCandyRewardValue)
        {
            int difference = newValueInt - lastCandyRewardValue;
            lastCandyRewardValue = newValueInt;
            levelCompletePanel.AddLevelScore(difference);
            levelCompletePanel.AddCandyScore(difference);
            // The label shows what is left to add, e.g. a reward of 74 at tween value 30 shows 44.
            treasureStatComponent.SetCandyRewardLabel((int)(candyTreasureReward - newValueInt));
        }
    }
    void UpdateTreasureEnergyReward(float newValue)
    {
        int newValueInt = (int)newValue;
        if (newValueInt > lastEnergyRewardValue)
        {
            int difference = newValueInt - lastEnergyRewardValue;
            lastEnergyRewardValue = newValueInt;
            levelCompletePanel.AddLevelScore(difference);
            levelCompletePanel.AddEnergyScore(difference);
            treasureStatComponent.SetEnergyRewardLabel((int)(energyTreasureReward - newValueInt));
        }
    }
    //UNLOCK
    void AnimateUnlockable()
    {
        // With no character unlocked, the panel switches to its already-unlocked look and no
        // oncomplete is set, so FinishUnlockable never runs.
        if (!GameManager.Instance.characterUnlocked)
        {
            unlockComponent.SetAlreadyUnlocked();
        }
        unlockComponentGO.transform.localPosition = new Vector3(250f, unlockComponentGO.transform.localPosition.y, 0);
        unlockComponentGO.SetActive(true);

        animationOptions.Clear();
        animationOptions.Add("x", 0);
        animationOptions.Add("time", 1f);
        animationOptions.Add("easetype", iTween.EaseType.easeOutCirc);
        animationOptions.Add("islocal", true);
        if (GameManager.Instance.characterUnlocked)
        {
            animationOptions.Add("oncomplete", "FinishUnlockable");
            animationOptions.Add("oncompletetarget", this.gameObject);
        }
        animationOptions.Add("ignoretimescale", true);
        // This is the last phase and never calls StartNextAnimation.
        iTween.MoveTo(unlockComponentGO, animationOptions);
    }

    void FinishUnlockable()
    {
        unlockComponent.StartAnimation();
        // Starts a coroutine that sends a content request for the LEVEL_COMPLETE placement,
        // passing a 4 second delay.
        StartCoroutine(UpsightService.Instance.SendContentRequestDelayed(UpsightService.EPlacementLocation.LEVEL_COMPLETE, 4f));
    }




}
