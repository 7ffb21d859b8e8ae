/*
 * Holds one configurable ability effect: its type, a modifier type and a float array whose length
 * and modifier flag follow the type. SetType maps each type to a slot count and resizes the array
 * so that existing numbers survive and new slots start at zero. Clone copies every field into a
 * fresh instance with its own array.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class AbilityEffect
{
    public _AbilityEffects type;
    public _ModifierType modType;
    public float[] value = new float[2];
    public int valueCount =1;
    public bool enableModTypeVal = true;

    public AbilityEffect()
    {
        // type still holds its default enum value here, so a new effect starts with that value's
        // slot count and flag.
        SetType(type);
    }

    public AbilityEffect Clone()
    {
        AbilityEffect newEffect = new AbilityEffect();

        newEffect.type = this.type;

        // A new array keeps the clone from sharing slots with the source; its length follows the
        // source array, not valueCount.
        newEffect.value = new float[this.value.Length];
        for (int i = 0; i < this.value.Length;i++ )
        {
            newEffect.value[i] = this.value[i];
        }
        
        newEffect.valueCount = this.valueCount;
        newEffect.enableModTypeVal = this.enableModTypeVal;
        newEffect.modType = this.modType;


        return newEffect;
    }

    /// <summary>
    /// A type not matched below leaves valueCount and enableModTypeVal unchanged before the resize.
    /// </summary>
    public void SetType(_AbilityEffects fxType)
    {
        type = fxType;
        if (type == _AbilityEffects.Buff)
        {
            valueCount = 1;
            enableModTypeVal = true;
        }
        else if (type == _AbilityEffects.AOESlow)
        {
            valueCount = 2;
            enableModTypeVal = false;
        }
        else if (type == _AbilityEffects.AOEStun)
        {
            valueCount = 1;
            enableModTypeVal = false;
        }
        else if (type == _AbilityEffects.AOEDotUnit)
        {
            valueCount = 3;
            enableModTypeVal = false;
        }
        else if (type == _AbilityEffects.AOEDotArea)
        {
            valueCount = 3;
            enableModTypeVal = false;
        }
        else if (type == _AbilityEffects.AOEArmorReduction)
        {
            valueCount = 2;
            enableModTypeVal = false;
        }
        else if (type == _AbilityEffects.AOEBoost)
        {
            valueCount = 5;
            enableModTypeVal = false;
        }
        else if (type == _AbilityEffects.AOERepair)
        {
            valueCount = 1;
            enableModTypeVal = false;
        }
        else if (type == _AbilityEffects.AOEShield)
        {
            valueCount = 1;
            enableModTypeVal = false;
        }

        MatchValueToCount();
    }

    /// <summary>
    /// Keeps the first valueCount entries and pads with zeros: an AOESlow effect with two values
    /// switched to AOEBoost keeps both and gains three zero slots.
    /// </summary>
    void MatchValueToCount()
    {
        float[] newValues = new float[valueCount];
        for (int i = 0; i < newValues.Length;i++ )
        {
            if (i < value.Length)
            {
                newValues[i] = value[i];
            }
            else
            {
                newValues[i] = 0f;
            }
        }

        value = newValues;
    }

}
