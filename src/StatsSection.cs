/*
 * Shows a dictionary of named stat values in one of three prebuilt layouts, chosen by how many
 * stats there are. SetStatInfo turns on the matching view, and UpdateInfo writes one stat into
 * each child row and hides the unused rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatsSection : MonoBehaviour {

	public GameObject statView1;
	public GameObject statView2;
	public GameObject statView3;
	
	/// <summary>
	/// All layouts start hidden until SetStatInfo picks one.
	/// </summary>
	void Awake()
	{
		statView1.SetActive( false );
		statView2.SetActive( false );
		statView3.SetActive( false );
	}

	private void ActivateStatView1()
	{
		statView1.SetActive( true );
		statView2.SetActive( false );
		statView3.SetActive( false );
	}

	private void ActivateStatView2()
	{
		statView1.SetActive( false );
		statView2.SetActive( true );
		statView3.SetActive( false );
	}
	
	private void ActivateStatView3()
	{
		statView1.SetActive( false );
		statView2.SetActive( false );
		statView3.SetActive( true );
	}
	public void SetStatInfo(Dictionary<string,float> statDict)
	{
		// Only counts 1 to 3 switch layouts; an empty dictionary or more than three stats leaves
		// the current display as it was.
		if (statDict.Count > 0) {
	
			if (statDict.Count == 1) {
				ActivateStatView1 ();
				UpdateInfo(statView1, statDict);
			}
			
			else if (statDict.Count == 2) {
				ActivateStatView2 ();
				UpdateInfo(statView2, statDict);
			} 
			else if (statDict.Count == 3) 
			{
				ActivateStatView3 ();
				UpdateInfo(statView3, statDict);
			}	
		}

	}
	
	private void UpdateInfo(GameObject uiTable, Dictionary<string,float> statDict)
	{
		
		// The keys are copied once, so row i gets the i-th key in the dictionary's enumeration
		// order; a value such as 1.5 is written with its default ToString text.
		List<string> keys = new List<string>(statDict.Keys);
		for( int i = 0; i < uiTable.transform.childCount; i++)
		{
			if (i < statDict.Count) 
			{
				uiTable.transform.GetChild(i).gameObject.SetActive(true);
				uiTable.transform.GetChild(i).GetComponent<DisplayStatsElement>().SetInformation(keys[i],statDict[keys[i]].ToString());
			}
			else
			{
				uiTable.transform.GetChild(i).gameObject.SetActive(false);
			}
		}
	}
}
