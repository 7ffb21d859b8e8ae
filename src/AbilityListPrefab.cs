using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Ability list example prefab script
/// </summary>
public class AbilityListPrefab : MonoBehaviour 
{
    /// <summary>
    /// List of abiloties
    /// </summary>
    public List<Ability> abilityList = new List<Ability>();
    public Resource resource = new Resource();
}
