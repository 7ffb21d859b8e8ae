/*
 * Keeps a writable copy of a table at persistentDataPath/Baike.txt, seeded from tAsset when
 * absent, and reads its rows into m_DB keyed by row index. UnlockBaike clears a row's locked flag
 * and saves the file. ReturnEnemyid finds an entry by name, so it needs Start to have filled m_DB.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaikeLockManager : MonoBehaviour
{
    public static BaikeLockManager Instance;

    public TextAsset tAsset;

    Dictionary<int, BaiKeItem> m_DB;

    string fileName;

    OOFormArray ooArray;
	
    void Awake()
    {
        Instance = this;
    }
    // Use this for initialization
    void Start ()
    {
        fileName = Application.persistentDataPath + "/Baike.txt";
        if (!System.IO.File.Exists(fileName))
        {
            ooArray = OOFormArray.ReadFromTextAsset(tAsset);
            ooArray.SaveFormFile(fileName);
        }

        if (m_DB == null)
        {
            m_DB = new Dictionary<int, BaiKeItem>();
            ooArray = OOFormArray.ReadFromFile(fileName);

            // Row 0 is skipped, and columns are read both by position and by header name; ids
            // therefore run 1 to RowCount-1.
            for (int i = 1; i < ooArray.RowCount; i++)
            {
                BaiKeItem baikeitem = new BaiKeItem();
                ooArray.SetCurrentRow(i);
                baikeitem.id = i;
                baikeitem.name = ooArray.GetString(0);
                baikeitem.picName = ooArray.GetString(1);
                baikeitem.image = ooArray.GetString(2);
                baikeitem.introduction = ooArray.GetString(3);
                baikeitem.maxHp = ooArray.GetInt("HP");
                baikeitem.attackType = ooArray.GetInt(5);
                baikeitem.attackValue = ooArray.GetInt("attack");
                baikeitem.armorValue = ooArray.GetInt(7);
                baikeitem.armorDescription = ooArray.GetString(8);
                baikeitem.moveSpeed = ooArray.GetFloat("moveSpeed");
                baikeitem.locked = ooArray.GetBool("locked");
                // An entry with no remind values keeps its default note and des.
                if (ooArray.GetString("remind1") != null)
                {
                    baikeitem.note = ooArray.GetString("remind1");
                }
                if (ooArray.GetString("remind2") != null)
                {
                    baikeitem.des = ooArray.GetString("remind2");
                }
                m_DB[i] = baikeitem;
            }
        }
    }

    internal void UnlockBaike(int id)
    {
        // Only the table and the file change; the loaded BaiKeItem keeps its locked value until
        // the table is read again.
        ooArray.SetBool(false, "locked", id);
        ooArray.SaveFormFile(fileName);
    }

    internal BaiKeItem ReturnEnemyid(string enemyName)
    {
        // Keys are contiguous from 1 because Start stores every row index; null means no entry has
        // that name.
        for (int i = 1; i <= m_DB.Count; i++)
        {
            if (m_DB[i].name.Equals(enemyName))
            {
                return m_DB[i];
            }
        }
        return null;
    }
}
