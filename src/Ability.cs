/*
 * An entry of the ability list prefab (AbilityListPrefab), which lists the abilities a level
 * offers; the effects an ability can have are described by AbilityEffect.
 */
[System.Serializable]
public class Ability {
}
