/*
 * Shows edge-of-screen arrows for off-screen enemies and heroes, rebuilding the choice every
 * frame. Living units come from WaveManager and are filtered to those off screen. Each kind is
 * kept in a list ordered by distance to the snake head and capped at that kind's indicator count,
 * so the nearest ones get arrows. Indicators are filled in order, spare ones are deactivated, and
 * each used one is tinted by distance.
 */
using UnityEngine;

public class OffScreenIndicatorManager : MonoBehaviour {

	private System.Collections.Generic.List<Enemy> sortedEnemyList = new System.Collections.Generic.List<Enemy>();
	private System.Collections.Generic.List<Hero> sortedHeroList = new System.Collections.Generic.List<Hero>();
	public System.Collections.Generic.List<OffScreenIndicator> offScreenIndicatorList;
	public System.Collections.Generic.List<OffScreenIndicator> heroOffScreenIndicatorList;
	private Enemy[] currentWaveEnemies;
	private Hero[] currentWaveHeroes;
	private float min = 25f;
	private float max = 70f;
	
	void Update(){
		// Lists are emptied first, so only this frame's off-screen units are considered.
		Reset();
		
		currentWaveEnemies = MonoSingleton<WaveManager>.Instance.GetAliveEnemies();
		currentWaveHeroes = MonoSingleton<WaveManager>.Instance.GetAliveHeroes();
		
		foreach(Enemy enemy in currentWaveEnemies){
			if(enemy.IsOffScreen()){
				SortEnemy(enemy);
			}
		}
		
		foreach(Hero hero in currentWaveHeroes){
			if(hero.IsOffScreen()){
				SortHero(hero);
			}
		}
		
		for(int i = 0; i < offScreenIndicatorList.Count; i++){
			if(sortedEnemyList.Count > i){
				// Scales the unit's screen point into NGUI units before the indicator places
				// itself.
				offScreenIndicatorList[i].Activate(Vector3.Scale(sortedEnemyList[i].GetScreenPoint(), DorveroTools.NGUIScreenSizeAdjustment));
				SetIndicatorColor(offScreenIndicatorList[i], sortedEnemyList[i]);
			} else {
				offScreenIndicatorList[i].Deactivate();
			}
		}
		
		for(int i = 0; i < heroOffScreenIndicatorList.Count; i++){
			if(sortedHeroList.Count > i){
				heroOffScreenIndicatorList[i].Activate(Vector3.Scale(sortedHeroList[i].GetScreenPoint(), DorveroTools.NGUIScreenSizeAdjustment));
				SetHeroIndicatorColor(heroOffScreenIndicatorList[i], sortedHeroList[i]);
			} else {
				heroOffScreenIndicatorList[i].Deactivate();
			}
		}
	}
	
	private void SortEnemy(Enemy newEnemy){
		sortedEnemyList.Add(newEnemy);
		// The list is re-sorted on each insert and the entry past capacity is dropped. It never
		// holds more than one entry per indicator, and those are the nearest seen so far. With
		// zero indicators the added entry is removed at once.
		sortedEnemyList.Sort(
			delegate(Enemy x, Enemy y)
			{
				return Vector3.Distance(GameManager.snake.head.cachedTransform.position, x.cachedTransform.position).CompareTo(Vector3.Distance(GameManager.snake.head.cachedTransform.position, y.cachedTransform.position));
			}
		);
		
		if(sortedEnemyList.Count > offScreenIndicatorList.Count){
			sortedEnemyList.RemoveAt(offScreenIndicatorList.Count);
		}
	}
	
	private void SortHero(Hero newHero){
		sortedHeroList.Add(newHero);
		sortedHeroList.Sort(
			delegate(Hero x, Hero y)
			{
				return Vector3.Distance(GameManager.snake.head.cachedTransform.position, x.cachedTransform.position).CompareTo(Vector3.Distance(GameManager.snake.head.cachedTransform.position, y.cachedTransform.position));
			}
		);
		
		if(sortedHeroList.Count > heroOffScreenIndicatorList.Count){
			sortedHeroList.RemoveAt(heroOffScreenIndicatorList.Count);
		}
	}
	
	void Reset(){
		sortedEnemyList.Clear();
		sortedHeroList.Clear();
	}
	
	private void SetIndicatorColor(OffScreenIndicator indicator, Enemy enemy){
		// Distance is clamped to 25–70 and mapped to 0–1 (47.5 gives 0.5). Enemies shade from red
		// when near to yellow when far.
		float dist = Mathf.Clamp(Vector3.Distance(enemy.gameObject.transform.position, GameManager.snake.head.cachedTransform.position), min, max);
		float fraction = (dist - min) / (max-min);
		indicator.GetComponent<UISprite>().color = new Color(1, fraction, 0f, 0.5f);
	}
	
	private void SetHeroIndicatorColor(OffScreenIndicator indicator, Hero hero){
		float dist = Mathf.Clamp(Vector3.Distance(hero.cachedTransform.position, GameManager.snake.head.cachedTransform.position), min, max);
		float fraction = (dist - min) / (max-min);
		// Heroes shade from green when near to yellow when far, at half alpha.
		indicator.GetComponent<UISprite>().color = new Color(fraction, 1, 0f, 0.5f);
	}
}
