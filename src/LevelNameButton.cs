/*
 * A row in the level name list. The static current field ensures only the most recently chosen row
 * shows its highlight. Clicking or calling Select moves the highlight here and centres the jukebox
 * on this row's island. A click also marks the linked level button as selected, so SetInfo must
 * have run first.
 */
using UnityEngine;

public class LevelNameButton : MonoBehaviour {

	/// <summary>
	/// Shared by all rows. Each selection hides the previous row's highlight before taking its
	/// place.
	/// </summary>
	public static LevelNameButton current = null;
	
	private int islandIndex;
	private UILabel label;
	private UITexture iconTexture;
	
	public UISprite highlight;
	
	private LevelButton levelButton;
	
	void Awake()
	{
		label = GetComponentInChildren<UILabel>();
		iconTexture = GetComponentInChildren<UITexture>();
		
		highlight.gameObject.SetActive(false);
	}
	
	public string GetLevelName()
	{
		return label.text;
	}
	
	public void SetInfo(LevelButton levelButton, string text, Texture2D texture, int islandIndex){
		this.levelButton = levelButton;
		label.text = text;
		iconTexture.mainTexture = texture;
		this.islandIndex = islandIndex;
	}
	
	void OnClick(){
		if(current != null){
			current.highlight.gameObject.SetActive(false);
		}
		
		current = this;
		
		current.highlight.gameObject.SetActive(true);
		
		MonoSingleton<LevelSelectJukebox>.Instance.CenterOnIsland( islandIndex );
		
		levelButton.SetSelected( true );
	}
	
	/// <summary>
	/// Same as a click except the linked LevelButton is not told it is selected.
	/// </summary>
	public void Select() {
		if( current != null ) {
			current.highlight.gameObject.SetActive( false );
		}
		
		current = this;
		
		current.highlight.gameObject.SetActive( true );
		
		MonoSingleton<LevelSelectJukebox>.Instance.CenterOnIsland( islandIndex );
	}
}
