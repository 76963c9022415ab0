using UnityEngine;

/// <summary>
/// Pointer arrows that guide the player to a button (e.g. the Zzz button when energy is short).
/// Arrows are shown and hidden through events, so any screen can ask for one.
/// </summary>
public class ArrowPanel : GUIPanelBase
{
	public enum EArrowPosition { ZZZ_BUTTON }

	/// <summary>
	/// One arrow per EArrowPosition, in the enum's order.
	/// </summary>
	public GenericArrow[] arrows;

	/// <summary>
	/// Listens for the whole life of the panel, since it is inactive while no arrow shows.
	/// </summary>
	public override void Init()
	{
		EventManager<EArrowPosition>.AddListener("DORVERO.GAMEPLAY_SHOW_ARROW", OnShowArrow);
		EventManager.AddListener("DORVERO.GAMEPLAY_HIDE_ALL_ARROWS", OnHideAllArrows);
		// A level start clears any arrow left from before.
		EventManager.AddListener("DORVERO.GAMEPLAY_RESET", OnHideAllArrows);
	}

	private void OnDestroy()
	{
		EventManager<EArrowPosition>.RemoveListener("DORVERO.GAMEPLAY_SHOW_ARROW", OnShowArrow);
		EventManager.RemoveListener("DORVERO.GAMEPLAY_HIDE_ALL_ARROWS", OnHideAllArrows);
		EventManager.RemoveListener("DORVERO.GAMEPLAY_RESET", OnHideAllArrows);
	}

	private void OnShowArrow(EArrowPosition arrowPosition)
	{
		// The panel is activated first: the arrow's tweens only run on an active object.
		Activate();
		arrows[(int)arrowPosition].Show();
	}

	private void OnHideAllArrows()
	{
		foreach (GenericArrow arrow in arrows)
		{
			arrow.Hide();
		}

		if (gameObject.activeSelf)
		{
			Deactivate();
		}
	}
}
