using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class SubWave
{
    public GameObject unit;
    public float delay = 0;
    public int count = 1;
    public float interval = 1;

    public PathTD path = null;

    public float overrideHP = -1;
    public float overrideShield = -1;
    public float overrideMoveSpd = -1;
    public int overrideLifeCost = -1;
    public int[] overrideValue = new int[0];

    public bool flagged = false;
    public Unit unitComponent;


    public Unit GetUnitComponent()
    {
        if (unitComponent != null)
            return unitComponent;
        if (unit != null)
            unitComponent = (unit.GetComponent<Unit>());
        return unitComponent;
    }

    public void SetUnitComponent()
    {
        if (unit != null)
            unitComponent = (unit.GetComponent<Unit>());
    }

    public void MatchValue(int a)
    {
        if (overrideValue.Length == 0)
        {
            overrideValue = new int[a];
            return;
        }

        int[] rect = new int[a];

        for (int i = 0; i < rect.Length; i++)
        {
            if (i < overrideValue.Length)
            {
                rect[i] = overrideValue[i];
            }
            else
            {
                rect[i] = -1;
            }
        }
        overrideValue = rect;
    }
}

[Serializable]
public class Wave
{
    public SubWave[] subWaves = new SubWave[1];

    public float waveInterval;

    public int[] resourceGain = new int[1];

    public int activeUnitCount = 0;

    public bool spawned = false;
    public bool cleared = false;

    public int waveIndex = -1;

    public float CalculateSpawnDuration()
    {
        float maxDuration = 0;
        foreach (SubWave sub in subWaves)
        {
            float dur = sub.count * sub.interval + sub.delay;
            if (dur > maxDuration)
                maxDuration = dur;
        }
        return maxDuration;
    }

    public void GenerateSpawnButton()
    {
        Dictionary<PathTD, List<Unit>> dictionary = new Dictionary<PathTD, List<Unit>>();

        Dictionary<PathTD, string> pathLabels = new Dictionary<PathTD, string>();

        List<PathTD> list = new List<PathTD>();

        foreach (SubWave sub in subWaves)
        {
            PathTD path = sub.path;
            if (path == null)
                path = (SpawnManager.atl.defaultPath);

            if (!list.Contains(path))
            {
                list.Add(path);
                dictionary.Add(path, new List<Unit>());
                pathLabels.Add(path, string.Empty);
            }

            dictionary[path].Add(sub.unitComponent);

            if (GameControl.ࡡ != _GameMode.Boss)
            {
                pathLabels[path] += sub.unitComponent.unitCName + "X" + sub.count + "\n";
            }
            else
            {
                pathLabels[path] += sub.unitComponent.unitCName + "\n";
            }
        }

        SpawnManager.atl.UnSpawnAllSpawnButton();

        foreach (PathTD path in list)
        {
            GameObject on = ObjectPoolManager.Spawn(SpawnManager.atl.SpawnButtonPrefab);

            SpawnButton spawnButton = on.GetComponent<SpawnButton>();

            spawnButton.ࢣ = path.ࡉ[0].position;

            spawnButton.ࢯ = pathLabels[path];

            on.transform.Find("bg").gameObject.SetActive(false);
            on.transform.Find("Circle").gameObject.SetActive(false);
            on.transform.Find("Label").gameObject.SetActive(false);
            on.transform.Find("Label").GetComponent<UILabel>().text = spawnButton.ࢯ;

            SpawnManager.atl.AllSpawnButton.Add(on);

            on.transform.parent = SpawnManager.atl.SpawnButtonParent;

            on.transform.localPosition = Vector3.zero;
            on.transform.localRotation = Quaternion.identity;
            on.transform.localScale = new Vector3(1, 1, 1);

            on.GetComponent<AttatchUITo3D>().target = path.ࡉ[0].position;
        }
    }

}
