/*
 * Logs how an ObscuredDouble behaves next to a plain double. Start sets crypto keys, logs the
 * encrypted stored form, runs arithmetic on an obscured health value and then zeroes both fields.
 * UseRegular and UseObscured each add a random offset to one field, reset the other to 11 and log
 * the result; showRegular records which was used last.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class ObscuredDoubleTest : MonoBehaviour
{
	double regularDouble = 11.00;
	ObscuredDouble obscuredDouble = 11.00;
	bool showRegular = true;

	void Start()
	{
		Debug.Log("===== ObscuredDoubleTest =====" + "\n");
		ObscuredDouble.SetNewCryptoKey(404);
		regularDouble = 99.9999999;
		Debug.Log("Original health bar:" + "\n" + regularDouble);
		obscuredDouble = regularDouble;
		Debug.Log("How your health bar is stored in memory when obscured:" + "\n" + obscuredDouble.GetEncrypted());

		double maxHealth = 100;
		ObscuredDouble health = 60.323145677;
		ObscuredDouble.SetNewCryptoKey(666);
		health++;
		health -= 2;
		health--;
		// Worked: 60.323145677 + 1 - 2 - 1 = 58.323145677, so health becomes 100 - 58.323145677 =
		// 41.676854323 and healthLeft is 58.323145677.
		health = maxHealth - health;
		double healthLeft = maxHealth - health;
		Debug.Log("Level progress: " + health + "%, until finish: " + healthLeft + "%");
		obscuredDouble = regularDouble = 00d;
	}

	public void UseRegular()
	{
		showRegular = true;
		regularDouble = regularDouble + Random.Range(-10f, 50f);
		obscuredDouble = 11.00;
		Debug.Log("Try to change this double in memory:\n" + regularDouble);
	}

	public void UseObscured()
	{
		showRegular = false;
		obscuredDouble = obscuredDouble + Random.Range(-10f, 50f);
		regularDouble = 11.00;
		Debug.Log("Try to change this double in memory:\n" + obscuredDouble);
	}
}
