/*
 * Keeps track of buffs the player bought in the store and switches them on when asked. Once the
 * store service reports it is initialized, a coroutine fetches the buff lookup table and the
 * purchased id list, and purchase events append ids to that list. ActivateAllBoughtBuffs waits for
 * the same readiness, then activates each listed buff found in the table, consumes its product and
 * empties the list. activeBuffs records what DeactivateAllBuffs later switches off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BuffManager : MonoSingleton<BuffManager> {



  public enum EBuffType
  {
    NONE,
    SHIELD,
    CANDY_DUPLICATOR,
    MAGNET,
    CALL_CLASS,
    PLAYER_ATTACK_RATE,
    PLAYER_ATTACK_RANGE,
    PLAYER_SPEED,
    INCREASE_DROPS,
    ENEMY_ATTACK_RATE,
    ENEMY_ATTACK_RANGE
  }
  public bool activate;

  List<string> boughtBuffIdList;
  List<BuffBase> activeBuffs;
  Dictionary<string, BuffBase> buffDictionary;

  /// <summary>
  /// Set only after the coroutine has loaded the table and the id list; activation waits on it.
  /// </summary>
  bool ready = false;

  void Awake()
  {
    activeBuffs = new List<BuffBase>();
    boughtBuffIdList = new List<string>();
    buffDictionary = new Dictionary<string, BuffBase>();

    ready = false;
  }

  void Start()
  {
    StartCoroutine(UpdateBoughtBuffIdList());
  }

  /// <summary>
  /// The listener is held only while the component is enabled, so a disabled manager collects no
  /// purchases.
  /// </summary>
  void OnEnable()
  {
    EventManager<SnakeStore.StoreProduct>.AddListener("SNAKE.STORE_ITEM_PURCHASED", OnProductPurchased);
  }

  void OnDisable()
  {
    EventManager<SnakeStore.StoreProduct>.RemoveListener("SNAKE.STORE_ITEM_PURCHASED", OnProductPurchased);
  }

  void Update()
  {
    if(activate)
    {
      activate = false;
    }
  }

  public void ActivateBuff(BuffBase buffBase)
  {
    buffBase.Activate();
    // The same buff can be added twice; DeactivateBuff then removes one entry per call.
    activeBuffs.Add(buffBase);
  }

  public void ActivateAllBoughtBuffs()
  {
    StartCoroutine(DoActivateAllBoughtBuffs());
  }

  IEnumerator DoActivateAllBoughtBuffs()
  {
    while (!ready || !MonoSingleton<StoreService>.Instance.storeInitialized)
    {
      yield return null;
    }

    foreach (string buffID in boughtBuffIdList)
    {
      // Ids with no entry in the buff table are skipped, but they are still dropped when the list
      // is cleared below.
      if (buffDictionary.ContainsKey(buffID))
      {
        ActivateBuff(buffDictionary[buffID]);
        MonoSingleton<StoreService>.Instance.ConsumeProduct(buffID);
      }
    }
    boughtBuffIdList.Clear();
  }


  public void DeactivateBuff(BuffBase buffBase)
  {
    buffBase.Deactivate();
    // A deactivated buff is no longer active, so deactivating all buffs later skips it.
    activeBuffs.Remove(buffBase);
  }

  public void DeactivateAllBuffs()
  {
    // Each deactivation takes its buff off activeBuffs, so the loop runs over a copy.
    foreach (BuffBase buff in activeBuffs.ToList())
    {
      DeactivateBuff(buff);
    }
  }

  IEnumerator UpdateBoughtBuffIdList()
  {
		while(!MonoSingleton<StoreService>.Instance.storeInitialized)
		{
			yield return null;
		}
    // Both collections are replaced by the ones the store returns, not merged into those made in
    // Awake.
    buffDictionary = MonoSingleton<StoreService>.Instance.GetBuffDictionary();
    boughtBuffIdList = MonoSingleton<StoreService>.Instance.GetPurchasedBuffIdList();
    ready = true;
  }

  #region GETTER
  public Texture2D GetBuffTexture(BuffBase buffBase)
  {
    SnakeStore.StoreProduct storeProduct = MonoSingleton<StoreService>.Instance.GetStoreProductById(buffBase.GetBuffID());
    return storeProduct.productTexture;
  }

  public bool IsBuffActive(string buffId)
  {
    // This reads the bought list, not activeBuffs, so it returns false once the bought buffs have
    // been activated and the list cleared.
    return boughtBuffIdList.Contains(buffId);
  }

  #endregion

  public void ClearActiveBuffs()
  {
	// Unlike DeactivateAllBuffs, this forgets the buffs without calling Deactivate on them.
	activeBuffs.Clear();
  }

  public bool IsCallClassActive(Hero.ClassHeroStats.EHeroClass heroClass)
  {
    // Each class maps to a fixed store product id; any other class has no call buff.
    switch(heroClass)
    {
      case Hero.ClassHeroStats.EHeroClass.Attacker: return IsBuffActive("CallAttackers");
      case Hero.ClassHeroStats.EHeroClass.Collector: return IsBuffActive("CallCollectors");
      case Hero.ClassHeroStats.EHeroClass.Defender: return IsBuffActive("CallDefenders");
      case Hero.ClassHeroStats.EHeroClass.Scorer: return IsBuffActive("CallScorers");
      default: return false;
    }
  }

  #region Event Handler
  void OnProductPurchased(SnakeStore.StoreProduct storeProduct)
  {
    // Only products in the Buff category are queued for activation.
    if(storeProduct.category == "Buff")
    {
      boughtBuffIdList.Add(storeProduct.id);
    }
  }

  #endregion
}
