/*
 * Holds a single nextHero flag for a hero-change button, with no behavior of its own.
 */
using UnityEngine;

public class HeroChangeButton : MonoBehaviour 
{
	public bool nextHero;
}
