using UnityEngine;

/// <summary>
/// Pooled trail effect that follows a hero while it joins the snake.
/// </summary>
public class HeroTrail : OptimizedGameObject
{
	private Hero hero;

	public void SetHero(Hero hero)
	{
		this.hero = hero;
		cachedTransform.position = hero.cachedTransform.position;
	}

	void LateUpdate()
	{
		if(hero != null)
		{
			cachedTransform.position = hero.cachedTransform.position;
		}
	}
}
