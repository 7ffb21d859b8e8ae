/*
 * The money of a battle: it starts at startMoney when the battle's scene loads, creeps killed and
 * rewards add to it and building spends it.
 */
using UnityEngine;

public class ResourceManager : MonoBehaviour {
	public int startMoney=300;
	
	private static int money;
	
	void Awake(){
		money=startMoney;
	}
	
	public static int GetMoney(){
		return money;
	}
	
	public static void GainMoney(int value){
		money+=value;
	}
}
