/*
 * Blocks or allows a button by comparing a currency against a limit. When the player has less
 * energy or candy than the limit, the button shows the under-limit and block sprites and passes
 * presses to the disabled detector; otherwise it takes presses itself. The check runs whenever a
 * limit is set, and also for energy whenever the energy-updated event fires while the object is
 * enabled.
 */
using UnityEngine;

public class CurrencyButton : ButtonBase 
{
    public bool checkZzzCurrency;
    public bool checkCandyCurrency;
    public UISprite buttonBackground;
    public UISprite blockSprite;
    public UILabel limitLabel;

	int zzzLimit;
	int candyLimit;
	public string spriteUnderLimit;
	public string spriteEqualOrOverLimit;

	void OnEnable()
	{
		EventManager.AddListener("SNAKE.ENERGY_UPDATED", OnEnergyUpdated);
	}

	void OnDisable()
	{
		EventManager.RemoveListener("SNAKE.ENERGY_UPDATED", OnEnergyUpdated);
	}

	public void SetZzzLimit(int newLimit)
	{
		zzzLimit = newLimit;

		if(limitLabel != null)
        {
            limitLabel.text = zzzLimit.ToString();
        }
		
		CheckStatus();
	}

	public void SetCandyLimit(int newLimit)
	{
		candyLimit = newLimit;

		if(limitLabel != null)
        {
            limitLabel.text = candyLimit.ToString();
        }

		CheckStatus();
	}

	private void CheckStatus()
	{
		if(checkZzzCurrency)
		{
			// For example, energy 3 against a limit of 5 blocks the button, while energy 5 against
			// 5 leaves it clickable.
			if(MonoSingleton<EnergyManager>.Instance.currentEnergy < zzzLimit)
			{
				SetButtonActive();
			}
			else
			{
				SetButtonInactive();
			}
		}

		// When both flags are set, the candy check runs last, so its result wins.
		if(checkCandyCurrency)
		{
			if(MonoSingleton<StoreService>.Instance.GetTotalCurrency() < candyLimit)
			{
				SetButtonActive();
			}
			else
			{
				SetButtonInactive();
			}
		}
	}

	private void SetButtonActive()
	{
		buttonBackground.spriteName = spriteUnderLimit;

        if (blockSprite != null)
        {
            blockSprite.enabled = true;
        }

		collider.enabled = false;
		disabledButtonDetector.GetComponent<DisabledButtonDetector>().Activate();
	}

	private void SetButtonInactive()
	{
		buttonBackground.spriteName = spriteEqualOrOverLimit;

        if (blockSprite != null)
        {
            blockSprite.enabled = false;
        }

		collider.enabled = true;
		disabledButtonDetector.GetComponent<DisabledButtonDetector>().Deactivate();
	}

	private void OnEnergyUpdated()
	{
		CheckStatus();
	}
}
