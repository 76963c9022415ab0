/*
 * Keeps the hero's four equipment slots (hats, clothing, shoes, gear) in step across three places:
 * the StoreProduct held per slot, the model instantiated under the character, and the slot IDs in
 * characterEquipment that SaveEquipment hands to UserDataManager. EquipItem first empties the slot
 * through UnequipItem(string), then records the product, recomputes the stat totals it touches and
 * builds its model. A dictionary caches stat totals, is updated on each equip and unequip, and is
 * read by GetTotalEquipmentValue and GetSpecial. The gear slot also supplies the hero's weapon,
 * with a random default prefab when it is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SnakeStore;

public class EquipmentManager : OptimizedGameObject
{
	/// <summary>
	/// Names the slots for RemoveEquipment; each matches one category string: Hats, Clothing,
	/// Shoes, Gear.
	/// </summary>
	public enum EquipmentSection
	{
		HATS,
		CLOTHING,
		SHOES,
		GEAR
	}

	/// <summary>
	/// Anchors for the models; hatPosition must carry an EquipmentPosition component, since
	/// AddEquipment reads it for hats.
	/// </summary>
	public Transform hatPosition;
	public Transform clothingPosition;
	public Transform shoePosition;
	public Transform gearPosition;

	// Instantiated equipment objs
	private GameObject equippedHatObj;
	private GameObject equippedClothingObj;
	private GameObject equippedShoesObj;
	private GameObject equippedGearObj;

	// Used for placing in equipment positions
	private StoreProduct equippedHat;
	private StoreProduct equippedBody;
	private StoreProduct equippedShoes;
	private StoreProduct equippedGear;

	private Hero _hero;

	/// <summary>
	/// Holds this hero's worn item IDs, empty for an empty slot; it is the object passed to
	/// UserDataManager on save.
	/// </summary>
	public CharacterEquipment characterEquipment = new CharacterEquipment();

	// Stat name / total stat value
	private Dictionary<string, int> totalEquipmentStatValueDict = new Dictionary<string, int>();

	/// <summary>
	/// Looked up from the children on first use and cached; Unity's null check also makes a
	/// destroyed Hero be looked up again.
	/// </summary>
	public Hero hero
	{
		get
		{
			if(_hero == null)
			{
				_hero = GetComponentInChildren<Hero>();
			}

			return _hero;
		}
	}

	public void Start()
	{
		// Ties the equipment record to this hero's ID before anything is saved.
		characterEquipment.characterID = hero.heroID;
	}

	#region Equip / Unequip
	/// <summary>
	/// dontSave is passed to the inner unequip as well, so with it set nothing is written at all.
	/// </summary>
	public void EquipItem(StoreProduct product, bool dontSave = false)
	{
		switch (product.category)
		{
			case "Hats":
				// Removes the old item's model and subtracts its stats using the saved hatID; it
				// leaves equippedHat and hatID in place, and the next two lines overwrite them.
				UnequipItem ("Hats", dontSave);
				equippedHat = product;
				characterEquipment.hatID = product.id;
				break;
			case "Clothing":
				UnequipItem ("Clothing", dontSave);
				equippedBody = product;
				characterEquipment.bodyID = product.id;
				break;
			case "Shoes":
				UnequipItem ("Shoes", dontSave);
				equippedShoes = product;
				characterEquipment.shoesID = product.id;
				break;
			case "Gear":
				UnequipItem ("Gear", dontSave);
				equippedGear = product;
				characterEquipment.gearID = product.id;
				break;
			default:
				break;
		}

		// Totals for the new product's stats are recomputed from all four slots, now including it,
		// rather than added to; for example, shoes giving 2 Speed and a new hat giving 3 leave
		// Speed at 5. Stats only the old item had were already lowered by the unequip.
		if(product.argsDict.Count > 0)
		{
			foreach(string statName in product.argsDict.Keys)
			{
				if(!totalEquipmentStatValueDict.ContainsKey(statName))
				{
					totalEquipmentStatValueDict.Add (statName, GetEquipmentStatValue(statName));
				}
				else
				{
					totalEquipmentStatValueDict[statName] = GetEquipmentStatValue(statName);
				}
			}
		}

		// Built after the slot fields are set, so the model matches the recorded product.
		AddEquipment(product);
		if(!dontSave)
		{
			SaveEquipment();
		}

		// Sent even when saving was skipped.
		EventManager<StoreProduct>.Broadcast("SNAKE.HERO_EQUIPED_ITEM", product, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	/// <summary>
	/// Unlike the category overload, it clears the slot product and the saved ID as well as the
	/// model, and always saves.
	/// </summary>
	public void UnequipItem(StoreProduct product)
	{
		// Another item of the category (or none) is worn: there is nothing of this one to remove.
		if(!HasEquipped(product))
		{
			return;
		}

		switch (product.category)
		{
			case "Hats":
				CheckAndUnequip (ref equippedHat, product);
				RemoveEquipment(EquipmentSection.HATS);
				characterEquipment.hatID = string.Empty;
				break;
			case "Clothing":
				CheckAndUnequip (ref equippedBody, product);
				RemoveEquipment(EquipmentSection.CLOTHING);
				characterEquipment.bodyID = string.Empty;
				break;
			case "Shoes":
				CheckAndUnequip (ref equippedShoes, product);
				RemoveEquipment(EquipmentSection.SHOES);
				characterEquipment.shoesID = string.Empty;
				break;
			case "Gear":
				CheckAndUnequip (ref equippedGear, product);
				RemoveEquipment(EquipmentSection.GEAR);
				characterEquipment.gearID = string.Empty;
				break;
			default:
				break;
		}

		if(product.argsDict.Count > 0)
		{
			foreach(string statName in product.argsDict.Keys)
			{
				if(totalEquipmentStatValueDict.ContainsKey(statName))
				{
					// Subtracts this item's own value (truncated as GetEquipmentStatValue does), so
					// what the other slots give stays; for example, a total of 5 with 3 from this
					// item becomes 2. A negative result drops the stat entirely.
					totalEquipmentStatValueDict[statName] = totalEquipmentStatValueDict[statName] - (int)product.GetFloatStatValue(statName);

					if(totalEquipmentStatValueDict[statName] < 0)
					{
						totalEquipmentStatValueDict.Remove(statName);
					}
				}
			}
		}

		SaveEquipment();
	}

	/// <summary>
	/// Finds the worn item through StoreService by its saved ID and destroys its model, but leaves
	/// the slot product and the ID itself in place; EquipItem overwrites both right after this
	/// call.
	/// </summary>
	public void UnequipItem(string productCategory, bool dontSave = false)
	{
		// Stays this fresh instance when the slot's ID is empty, so no worn item's stats are
		// subtracted.
		StoreProduct product = new StoreProduct();
		switch(productCategory)
		{
			case "Hats":
				if(!string.IsNullOrEmpty(characterEquipment.hatID))
				{
					product = StoreService.Instance.GetStoreProductById(characterEquipment.hatID);
					RemoveEquipment(EquipmentSection.HATS);
				}
				break;
			case "Clothing":
				if(!string.IsNullOrEmpty(characterEquipment.bodyID))
				{
					product = StoreService.Instance.GetStoreProductById(characterEquipment.bodyID);
					RemoveEquipment(EquipmentSection.CLOTHING);
				}
				break;
			case "Shoes":
				if(!string.IsNullOrEmpty(characterEquipment.shoesID))
				{
					product = StoreService.Instance.GetStoreProductById(characterEquipment.shoesID);
					RemoveEquipment(EquipmentSection.SHOES);
				}
				break;
			case "Gear":
				if(!string.IsNullOrEmpty(characterEquipment.gearID))
				{
					product = StoreService.Instance.GetStoreProductById(characterEquipment.gearID);
					RemoveEquipment(EquipmentSection.GEAR);
				}
				break;
			default:
				break;
		}
		
		if(product.argsDict.Count > 0)
		{
			foreach(string statName in product.argsDict.Keys)
			{
				if(totalEquipmentStatValueDict.ContainsKey(statName))
				{
					// Only the removed item's value goes; the slot still holds it here, so the sum
					// over all slots would take the other slots' values too.
					totalEquipmentStatValueDict[statName] = totalEquipmentStatValueDict[statName] - (int)product.GetFloatStatValue(statName);
					
					if(totalEquipmentStatValueDict[statName] < 0)
					{
						totalEquipmentStatValueDict.Remove(statName);
					}
				}
			}
		}
		
		if(!dontSave)
		{
			SaveEquipment();
		}
	}

	#endregion

	#region Stats

	/// <summary>
	/// Starts at 1, so no Special equipment still gives 1 and a total of 3 gives 4.
	/// </summary>
	public int GetSpecial()
	{
		return 1 + GetTotalEquipmentValue("Special");
	}
	#endregion
	
	public bool HasEquipped(StoreProduct product)
	{
		switch (product.category)
		{
			case "Hats":
				if(equippedHat == null)
				{
					return false;
				}
				return (equippedHat.id == product.id);
			case "Clothing":
				if(equippedBody == null)
				{
					return false;
				}
				return (equippedBody.id == product.id);
			case "Shoes":
				if(equippedShoes == null)
				{
					return false;
				}
				return (equippedShoes.id == product.id);
			case "Gear":
				if(equippedGear == null)
				{
					return false;
				}
				return (equippedGear.id == product.id);
			default:
				return false;
		}
	}

	/// <summary>
	/// Reads the saved IDs in characterEquipment, not the slot products that the product overload
	/// compares.
	/// </summary>
	public bool HasEquipped(string productCategory)
	{
		switch (productCategory)
		{
			case "Hats":
				return !string.IsNullOrEmpty(characterEquipment.hatID);
			case "Clothing":
				return !string.IsNullOrEmpty(characterEquipment.bodyID);
			case "Shoes":
				return !string.IsNullOrEmpty(characterEquipment.shoesID);
			case "Gear":
				return !string.IsNullOrEmpty(characterEquipment.gearID);
			default:
				return false;
		}
	}
	
	/// <summary>
	/// True whenever any gear product is in the slot.
	/// </summary>
	public bool HasWeaponEquipped()
	{
		if(equippedGear == null)
		{
			return false;
		}
		return true;
	}

	#region Save / Load
	public void SaveEquipment()
	{
		UserDataManager.Instance.AddOrUpdateCharacterEquipment(characterEquipment);
	}

	/// <summary>
	/// ref lets it null the caller's slot field itself.
	/// </summary>
	private void CheckAndUnequip(ref StoreProduct currentlyEquipped, StoreProduct itemToUnequip)
	{
		// Clears the slot only when the IDs match; an empty slot has nothing to clear.
		if(currentlyEquipped != null && currentlyEquipped.id == itemToUnequip.id)
		{
			currentlyEquipped = null;
		}
	}
	#endregion

	/// <summary>
	/// Reads the cached total; a stat no worn item gave, or one dropped after going negative, reads
	/// as 0.
	/// </summary>
	public int GetTotalEquipmentValue(string statName)
	{
		if(totalEquipmentStatValueDict.ContainsKey(statName))
		{
			return totalEquipmentStatValueDict[statName];
		}

		return 0;
	}

	// Gets the sum of all the equipment by stat name
	private int GetEquipmentStatValue(string statName)
	{
		int statValue = 0;
		
		// Each slot's value is truncated to int before adding, so 1.7 and 2.6 sum to 3, not 4.
		statValue += this.equippedHat != null ? (int)equippedHat.GetFloatStatValue(statName) : 0;
		statValue += this.equippedBody != null ? (int)equippedBody.GetFloatStatValue(statName) : 0;
		statValue += this.equippedShoes != null ? (int)equippedShoes.GetFloatStatValue(statName) : 0;
		statValue += this.equippedGear != null ? (int)equippedGear.GetFloatStatValue(statName) : 0;
		
		return statValue;
	}

	/// <summary>
	/// Each call instantiates a new object that the caller owns; with no gear, a sword or a gun is
	/// picked with even odds from Resources.
	/// </summary>
	public GameObject GetWeapon()
	{
		if(equippedGear != null)
		{
			return Instantiate(equippedGear.productObject) as GameObject;
		}

		// No weapons have been equipped; use a default

		if(UnityEngine.Random.value < 0.5f)
		{
			return Instantiate(Resources.Load("Prefabs/Weapons/Melee/Sword")) as GameObject;
		}
		else
		{
			return Instantiate(Resources.Load("Prefabs/Weapons/Ranged/Gun")) as GameObject;
		}
	}

	#region Add / Remove Models
	/// <summary>
	/// Instantiates the product's model on this object's layer and attaches it to its slot's
	/// anchor.
	/// </summary>
	public void AddEquipment(StoreProduct product)
	{
		if(product == null)
		{
			return;
		}
		Debug.Log("Product: " + product.id);
		GameObject equipmentObj = Instantiate(product.productObject) as GameObject;
		DorveroTools.ChangeGameObjectLayer(equipmentObj, LayerMask.LayerToName(gameObject.layer));

		switch (product.category)
		{
			case "Hats":
				equippedHatObj = equipmentObj;
				// Hats go under the positoinInModel transform of the EquipmentPosition on
				// hatPosition, while clothing and shoes go straight under their Transforms.
				equippedHatObj.transform.parent = hatPosition.GetComponent<EquipmentPosition>().positoinInModel;
				ResetEquipmentTransform(equippedHatObj);
				break;
			case "Clothing":
				equippedClothingObj = equipmentObj;
				equippedClothingObj.transform.parent = clothingPosition.transform;
				ResetEquipmentTransform(equippedClothingObj);
				break;
			case "Shoes":
				equippedShoesObj = equipmentObj;
				equippedShoesObj.transform.parent = shoePosition.transform;
				ResetEquipmentTransform(equippedShoesObj);
				break;
			case "Gear":
				equippedGearObj = equipmentObj;
				// Gear isn't parented here; it is handed to the hero with its WeaponBase, and the
				// local reset below runs after SetWeapon, against whatever parent the object has
				// by then.
				hero.SetWeapon(equipmentObj.GetComponent<WeaponBase>(), product);
				ResetEquipmentTransform(equippedGearObj);
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Sets unit scale and zeros local position and rotation, so it must run after parenting for
	/// the model to sit exactly on its anchor.
	/// </summary>
	private void ResetEquipmentTransform(GameObject equipment)
	{
		equipment.transform.localScale = Vector3.one;
		equipment.transform.localPosition = Vector3.zero;
		equipment.transform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// Destroys only the models; slot products, saved IDs and stat totals stay as they are.
	/// </summary>
	public void RemoveAllEquipment()
	{
		Destroy(equippedHatObj);
		Destroy(equippedClothingObj);
		Destroy(equippedShoesObj);
		Destroy(equippedGearObj);
	}

	/// <summary>
	/// Destroys one slot's model; the field still refers to the destroyed object afterwards.
	/// </summary>
	public void RemoveEquipment(EquipmentSection equipmentSection)
	{
		switch(equipmentSection)
		{
			case EquipmentSection.HATS:
				Destroy (equippedHatObj);
				break;
			case EquipmentSection.CLOTHING:
				Destroy(equippedClothingObj);
				break;
			case EquipmentSection.SHOES:
				Destroy(equippedShoesObj);
				break;
			case EquipmentSection.GEAR:
				Destroy(equippedGearObj);
				break;
		}
	}
	#endregion
}
