/*
 * Turns press-and-hold on a bet button into repeated bet changes on a BettingPanel: one step on
 * press, and bigger steps the longer it is held. Disable and Enable hide and restore the button.
 */
using UnityEngine;

public class BetChangeButton : MonoBehaviour
{
	public BettingPanel bettingPanel;
	public float pressTimeTreshold;
	public bool increaseBet, isPressed;

	private float timer;
	private UISprite buttonSprite;
	
	private void Awake ()
	{
		// Overrides any value set in the inspector.
		pressTimeTreshold = 0.3f;
		buttonSprite = transform.FindChild ("Sprite").GetComponent<UISprite> ();
	}
	
	private void Update ()
	{
		if (isPressed) {
			timer += Time.deltaTime;
			// Each frame past a threshold sends a step. With 0.3, a timer of 1.5 sends
			// (int)(1+3)=4, and a timer of 3 sends 31.
			if (timer >= pressTimeTreshold * 8f) {
				SendBetAmount ((int)(1f + timer * 10f));
			} else if (timer >= pressTimeTreshold * 4f) {
				SendBetAmount ((int)(1f + timer * 2f));
			} else if (timer >= pressTimeTreshold) {
				SendBetAmount (1);
			}
		}
		
	}
	
	private void OnPress (bool pressed)
	{
		if (pressed) {
			isPressed = true;
			SendBetAmount (1);
		} else {
			ResetValues ();
		}
	}
	
	private void SendBetAmount (int amount)
	{
		if (increaseBet) {
			bettingPanel.ModifyCandyBet (amount);
		} else {
			bettingPanel.ModifyCandyBet (-amount);
		}
	}
	
	private void ResetValues ()
	{
		isPressed = false;
		timer = 0f;
	}
	
	public void Disable ()
	{
		iTween.Stop (gameObject);
		ResetValues ();
		collider.enabled = false;
		transform.localScale = Vector3.one;
		buttonSprite.alpha = 0f;	
	}
	
	public void Enable ()
	{
		collider.enabled = true;
		buttonSprite.alpha = 1f;
	}
}
