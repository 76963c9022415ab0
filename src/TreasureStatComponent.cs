/*
 * Formats the three treasure labels. The percentage uses the #00 pattern, so 5 shows as 05%, 0 as
 * 00% and 100 as 100%.
 */
using UnityEngine;

public class TreasureStatComponent : MonoBehaviour
{
    public UILabel treasurePercentageLabel;
    public UILabel candyRewardLabel;
    public UILabel energyRewardLabel;

    public void SetTreasurePercentageLabel(int percentage)
    {
        treasurePercentageLabel.text = percentage.ToString("#00") + "%";
    }

    public void SetCandyRewardLabel(int candyReward)
    {
        candyRewardLabel.text = candyReward.ToString();
    }

    public void SetEnergyRewardLabel(int energyReward)
    {
        energyRewardLabel.text = energyReward.ToString();
    }
}
