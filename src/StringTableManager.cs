/*
 * Loads the string table on the first lookup, then finds text by a row keyed on the language name
 * and the given id.
 */
using UnityEngine;

public class StringTableManager  {
    /// <summary>
    /// The system language is read once when the class initializes. Assigning this field switches
    /// the language for later lookups.
    /// </summary>
    public static SystemLanguage language = Application.systemLanguage;
    
    public static OOFormArray formArray = null;
    public static string GetString(System.Object id)
    {
        if (formArray == null)
        {
            formArray = OOFormArray.ReadFromResources("OOForm/Table/StringTable");  
        }
        return formArray.GetString(new System.Object[]{language.ToString(), id});
    }
}
