/*
 * Component holding an inspector list of UnitTower references; its Start and Update are empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class TowerListPrefab : MonoBehaviour 
{
	public  List<UnitTower> towerList = new List<UnitTower>();
	void Start()
	{
		
	}
	
	void Update()
	{
		
	}
}
