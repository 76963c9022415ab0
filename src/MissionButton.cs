/*
 * Fills one mission-select button with its image, a one-based title number, its medal count out of
 * 15 and its high score, and shows locked missions dimmed with a lock icon.
 */
using UnityEngine;

public class MissionButton : MonoBehaviour
{
    private const  int    MAX_MEDALS_PER_MISSION = 15;

    public UISprite       mainSprite;
    public UILabel        levelNumberLabel;
    public UISprite       lockSprite;
    public UILabel        medalsLabel;
    public UILabel        highScoreLabel;
    public UISprite       dimmerSprite;
    public UITexture      missionImageTexture;

    private bool          unlocked;


    public void SetInfo (Texture missionTexture, int index, int medals, int highScore, bool unlocked)
    {
        this.unlocked = unlocked;
        missionImageTexture.mainTexture = missionTexture;
        levelNumberLabel.text           = string.Format(Language.Get("MISSION_BUTTON_TITLE"), index + 1);
        // Zero-pads the index to two digits, so 3 becomes "03" while 12 stays "12".
        name                            = string.Format("{0:00}", index);
        lockSprite.gameObject.SetActive(!unlocked);
        medalsLabel.text                = medals.ToString() + "/" + MAX_MEDALS_PER_MISSION.ToString();
        highScoreLabel.text             = highScore.ToString();
        // Locked buttons get a half-transparent black overlay; unlocked ones get a fully clear
        // one.
        dimmerSprite.color              = this.unlocked == true ? Color.clear : new Color(0f, 0f, 0f, 0.5f);
    }
}
