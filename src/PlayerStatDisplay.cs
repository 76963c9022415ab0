/*
 * Holds the icon sprite and value label of one player stat for other code to fill; it has no
 * behaviour of its own.
 */
using UnityEngine;

public class PlayerStatDisplay : MonoBehaviour
{
	public UISprite statIcon;
	public UILabel valueLabel;
}
