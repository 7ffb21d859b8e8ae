/*
 * Holds plain data fields, with no behavior of its own.
 */
using UnityEngine;
using System.Collections.Generic;

class Animal
{
    public int param1;
    public string param2;
    public int param4;
    public int param5;
    public float param6;
    public List<string> param8;
}
