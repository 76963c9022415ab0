/*
 * Keeps one indicator per buff ID under a UITable. The first add of an ID creates an indicator and
 * stacks it, later adds only stack it, and removes unstack it and destroy it once no stacks
 * remain. The table is told to reposition whenever an indicator is created or destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuffTable : MonoBehaviour 
{
	public GameObject buffIndicatorInstance;
	Dictionary<string, BuffIndicator> buffsInDisplayDict;
	
	void Awake()
	{
		buffsInDisplayDict = new Dictionary<string, BuffIndicator>();
	}
	
	public void AddBuffToDisplay(BuffBase buffToAdd)
	{
		if(!buffsInDisplayDict.ContainsKey(buffToAdd.GetBuffID()))
		{
			GameObject buffInstance = Instantiate(buffIndicatorInstance, Vector3.zero, Quaternion.identity) as GameObject;  
			// Parenting under this transform places the indicator in the table, and the scale is
			// reset to one after parenting.
			buffInstance.transform.parent = this.transform;
			buffInstance.transform.localScale = Vector3.one;

			buffInstance.GetComponent<BuffIndicator>().buffTexture.mainTexture = buffToAdd.GetTexture();

			// Force table reposition
			GetComponent<UITable>().repositionNow = true;
			
			buffsInDisplayDict.Add(buffToAdd.GetBuffID(), buffInstance.GetComponent<BuffIndicator>());
			// The new indicator starts at 0 stacks: the first add makes it 1.
			buffInstance.GetComponent<BuffIndicator>().Stack();
		}
		else
		{
			buffsInDisplayDict[buffToAdd.GetBuffID()].Stack();
		}
	}
	
	public void RemoveBuffFromDisplay(BuffBase buffToRemove)
	{
		// Removing an ID that is not on display does nothing.
		if(buffsInDisplayDict.ContainsKey(buffToRemove.GetBuffID()))
		{
			BuffIndicator buffInstance = buffsInDisplayDict[buffToRemove.GetBuffID()];
			buffInstance.Unstack();
			
			if(buffInstance.HasNoStacks())
			{
				Destroy(buffInstance.gameObject);
				buffsInDisplayDict.Remove(buffToRemove.GetBuffID());
				GetComponent<UITable>().repositionNow = true;
			}
		}
	}
}
