/*
 * Component holding an inspector list of UnitCreep references; its Start and Update are empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreepListPrefab : MonoBehaviour 
{
	public  List<UnitCreep> creepList = new List<UnitCreep>();
	void Start()
	{
	}
	
	void Update()
	{
		
	}
}
