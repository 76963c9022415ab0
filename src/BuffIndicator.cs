/*
 * Counts how many times one buff is applied and shows an xN label only from two stacks up. Unstack
 * stops at zero, and HasNoStacks tells the table when to remove the indicator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuffIndicator : MonoBehaviour 
{
	public UITexture buffTexture;
	public UILabel buffLabel;
	
	int stacks;
	
	void Awake()
	{
		stacks = 0;
		buffLabel.enabled = false;
	}
	
	public void Stack()
	{
		stacks ++;
		if(stacks > 1)
		{
			buffLabel.enabled = true;
			buffLabel.text = string.Format("x{0}", stacks);
		}
	}
	
	public void Unstack()
	{
		if(stacks > 0)
		{
			stacks --;
		}
	}
	
	public bool HasNoStacks()
	{
		return stacks <= 0;
	}
}
