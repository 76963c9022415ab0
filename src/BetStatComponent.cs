/*
 * Drives the bet panel of the level-complete screen: a pass or fail texture, the target and
 * current companion counts, their difference and a reward figure. Reset or SetBetSkipped prepares
 * the panel. RandomizeReward makes Update show a new random reward every frame, and SetFinalReward
 * stops that and shows the real amount.
 */
using System;
using UnityEngine;

public class BetStatComponent : MonoBehaviour
{

    public GameObject betPassTexture;
    public GameObject betFailTexture;
    public GameObject betStatComponent;
    public GameObject betInfoSection;
    public UILabel betDifferenceLabel;
    public UILabel targetCompanionLabel;
    public UILabel currentCompanionLabel;
    public UILabel rewardLabel;
    /// <summary>
    /// While true, Update overwrites the reward label each frame; Reset, SetBetSkipped and
    /// SetFinalReward clear it.
    /// </summary>
    private bool randomizeReward;

    public void Reset(int targetCompanionNumber)
    {
        betPassTexture.SetActive(false);
        betFailTexture.SetActive(false);

        betDifferenceLabel.text = string.Empty;
        targetCompanionLabel.text = targetCompanionNumber.ToString();
        currentCompanionLabel.text = "0";
        rewardLabel.text = "0";
        randomizeReward = false;

    }

    void Update()
    {
        if (randomizeReward)
        {
            // Range with int arguments excludes the maximum, so the values run from 0 to 99998.
            rewardLabel.text = UnityEngine.Random.Range(0, 99999).ToString();
        }
    }

    public void SetBetSkipped(float xlocation)
    {
        betPassTexture.SetActive(false);
        betFailTexture.SetActive(false);
        betInfoSection.SetActive(false);
        betStatComponent.transform.localPosition = new Vector3(xlocation, betStatComponent.transform.localPosition.y, betStatComponent.transform.localPosition.z);
        betDifferenceLabel.text = "-";
        randomizeReward = false;
    }

    public void SetCurrentCompanions(int newValue)
    {
        currentCompanionLabel.text = newValue.ToString();
    }

    public void SetFinalReward(int newValue)
    {
        randomizeReward = false;
        rewardLabel.text = newValue.ToString();
    }

    public void RandomizeReward()
    {
        randomizeReward = true;
    }

    public void SetFinalBetResult(int companionDifference)
    {
        // Zero counts as a pass and shows +0. A negative value already carries its own minus sign,
        // so -3 shows as -3 with the fail texture.
        if (companionDifference < 0)
        {
            betDifferenceLabel.text = string.Format("{0}", companionDifference);
            betFailTexture.SetActive(true);
        }
        else
        {
            betDifferenceLabel.text = string.Format("+{0}", companionDifference);
            betPassTexture.SetActive(true);
        }
    }
}
