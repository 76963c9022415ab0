/*
 * Shows a level's best bet result as a dash for none, or as a signed number with a check for a
 * gain or zero and a cross for a loss, then re-lays out its table.
 */
using UnityEngine;

[RequireComponent(typeof(UITable))]
public class BetStats : MonoBehaviour 
{
	public UILabel betLabel;
	public UISprite checkSprite;
	public UISprite crossSprite;

	public void SetBetInfo(int betResult)
	{
		// int.MinValue marks a level with no recorded bet, so both icons are hidden.
		if(betResult == int.MinValue)
		{
			betLabel.text = "-";
			checkSprite.enabled = false;
			crossSprite.enabled = false;
		}
		else
		{
			string prefix = string.Empty;
			if(betResult >= 0)
			{
				prefix = "+";
			}
			
			betLabel.text = prefix + betResult.ToString();
			
			if(betResult < 0)
			{
				checkSprite.enabled = false;
				crossSprite.enabled = true;
			}
			else
			{
				checkSprite.enabled = true;
				crossSprite.enabled = false;	
			}
		}

		GetComponent<UITable>().repositionNow = true;
	}
}
