/*
 * Component holding a Transform reference for a spot on a character model.
 */
using UnityEngine;

public class EquipmentPosition : MonoBehaviour 
{
	public Transform positoinInModel;
}
