/*
 * Wraps an int array in a [Serializable] class so Unity can serialize it as one field.
 */
using System;
using UnityEngine;


[Serializable]
public class ArrayIndexes
{
	public int[] indexes;	
}
