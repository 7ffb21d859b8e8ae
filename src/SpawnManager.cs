/*
 * Holds a level's waves as Wave arrays of SubWave entries and runs them through SpawnManager.
 * Start indexes each wave and caches each sub wave's Unit. SpawnWave starts one SpawnSubWave
 * coroutine per sub wave plus a WaitSpawned timer. Every creep sent is recorded with its wave in
 * two parallel lists, which CheckActiveUnits drains every frame to mark waves cleared.
 * Wave.GenerateSpawnButton reads SpawnManager.instance, so the manager's Awake must run before any
 * wave builds buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A sub wave is one group of identical creeps sent on one path.
/// </summary>
[Serializable]
public class SubWave
{
    public GameObject unit;
    public float delay = 0;
    public int count = 1;
    /// <summary>
    /// This is the wait in seconds between creeps. SpawnSubWave also waits this long after the last
    /// creep, and CalculateSpawnDuration counts that wait.
    /// </summary>
    public float interval = 1;

    public PathTD path = null;

    /// <summary>
    /// At -1 an override keeps the prefab's value. HP and speed are tested with &gt; 0, so 0 also
    /// falls back to the prefab. Life cost is tested with &gt;= 0, so a life cost of 0 is applied.
    /// </summary>
    public float overrideHP = -1;
    public float overrideShield = -1;
    public float overrideMoveSpd = -1;
    public int overrideLifeCost = -1;
    /// <summary>
    /// An empty array means each creep gets a clone of the prefab's value array. Any non-empty
    /// array is cloned into each creep instead, and that includes the zero-filled array MatchValue
    /// makes from an empty one.
    /// </summary>
    public int[] overrideValue = new int[0];

    public bool flagged = false;
    public Unit unitComponent;


    /// <summary>
    /// Looks up the Unit on the prefab once and caches it. Returns null while unit is unset.
    /// </summary>
    public Unit GetUnitComponent()
    {
        if (unitComponent != null)
            return unitComponent;
        if (unit != null)
            unitComponent = (unit.GetComponent<Unit>());
        return unitComponent;
    }

    /// <summary>
    /// Overwrites the cache even when it is already filled, so it follows the current prefab. Start
    /// calls it for every sub wave.
    /// </summary>
    public void SetUnitComponent()
    {
        if (unit != null)
            unitComponent = (unit.GetComponent<Unit>());
    }

    /// <summary>
    /// Resizes overrideValue to length. An empty array becomes length zeros. Otherwise existing
    /// entries are kept, extra ones are cut off and new slots get -1. For example, [5] with length
    /// 3 gives [5, -1, -1], and [4, 5, 6] with length 2 gives [4, 5].
    /// </summary>
    public void MatchValue(int length)
    {
        if (overrideValue.Length == 0)
        {
            overrideValue = new int[length];
            return;
        }

        int[] values = new int[length];

        for (int i = 0; i < values.Length; i++)
        {
            if (i < overrideValue.Length)
            {
                values[i] = overrideValue[i];
            }
            else
            {
                values[i] = -1;
            }
        }
        overrideValue = values;
    }
}

[Serializable]
public class Wave
{
    public SubWave[] subWaves = new SubWave[1];

    public float waveInterval;

    public int[] resourceGain = new int[1];

    /// <summary>
    /// This count can drop to 0 between spawns, so clearing also waits for spawned.
    /// </summary>
    public int activeUnitCount = 0;

    public bool spawned = false;
    public bool cleared = false;

    public int waveIndex = -1;

    /// <summary>
    /// Returns the longest sub wave time, which is delay plus count times interval. For example,
    /// sub waves (delay 3, count 5, interval 2) and (0, 10, 1) give max(13, 10) = 13. An empty
    /// array gives 0.
    /// </summary>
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

    /// <summary>
    /// First returns all existing buttons to the pool, then builds one button per distinct path. A
    /// null path counts as the manager's defaultPath.
    /// </summary>
    public void GenerateSpawnButton()
    {
        Dictionary<PathTD, List<Unit>> pathUnits = new Dictionary<PathTD, List<Unit>>();

        Dictionary<PathTD, string> pathLabels = new Dictionary<PathTD, string>();

        // Paths keep the order they were first seen in, which is the order their buttons are
        // created.
        List<PathTD> paths = new List<PathTD>();

        foreach (SubWave sub in subWaves)
        {
            PathTD path = sub.path;
            if (path == null)
                path = (SpawnManager.instance.defaultPath);

            if (!paths.Contains(path))
            {
                paths.Add(path);
                pathUnits.Add(path, new List<Unit>());
                pathLabels.Add(path, string.Empty);
            }

            // This reads the cached unitComponent directly, so SetUnitComponent must already have
            // run, as SpawnManager.Start ensures.
            pathUnits[path].Add(sub.unitComponent);

            // Each sub wave adds one line to its path's label: unitCName followed by X and the
            // count, so a count of 5 appends X5. When GameControl.ࡡ is _GameMode.Boss, the count
            // is left out.
            if (GameControl.ࡡ != _GameMode.Boss)
            {
                pathLabels[path] += sub.unitComponent.unitCName + "X" + sub.count + "\n";
            }
            else
            {
                pathLabels[path] += sub.unitComponent.unitCName + "\n";
            }
        }

        SpawnManager.instance.UnSpawnAllSpawnButton();

        foreach (PathTD path in paths)
        {
            GameObject buttonObj = ObjectPoolManager.Spawn(SpawnManager.instance.SpawnButtonPrefab);

            SpawnButton spawnButton = buttonObj.GetComponent<SpawnButton>();

            // The position of path.ࡉ[0] is used both for ࢣ and as the AttatchUITo3D target.
            spawnButton.ࢣ = path.ࡉ[0].position;

            spawnButton.ࢯ = pathLabels[path];

            // The bg, Circle and Label children start hidden. Only the label text is filled in
            // here.
            buttonObj.transform.Find("bg").gameObject.SetActive(false);
            buttonObj.transform.Find("Circle").gameObject.SetActive(false);
            buttonObj.transform.Find("Label").gameObject.SetActive(false);
            buttonObj.transform.Find("Label").GetComponent<UILabel>().text = spawnButton.ࢯ;

            // The button is tracked so UnSpawnAllSpawnButton can return it to the pool.
            SpawnManager.instance.AllSpawnButton.Add(buttonObj);

            buttonObj.transform.parent = SpawnManager.instance.SpawnButtonParent;

            // The local transform is reset after reparenting so the pooled object sits exactly on
            // the parent.
            buttonObj.transform.localPosition = Vector3.zero;
            buttonObj.transform.localRotation = Quaternion.identity;
            buttonObj.transform.localScale = new Vector3(1, 1, 1);

            buttonObj.GetComponent<AttatchUITo3D>().target = path.ࡉ[0].position;
        }
    }

}

/*
 * Sends a level's waves. The player calls a wave with its spawn button (Spawn), or, where the level
 * lets waves come by themselves, the first one comes after the level's wait; each sub wave then
 * takes its creeps from the pool one at a time at its interval, after its delay, on its path (or the
 * default path), with the sub wave's overrides. While auto spawn is on, the next wave follows once
 * the last one has spawned and its interval has passed; spawnProgress tells how far that wait has
 * gone. A wave is cleared when all its creeps are gone: its resource gain is paid and, when every
 * wave is cleared, the game is won.
 */
public class SpawnManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. The static methods and Wave.GenerateSpawnButton all go through it.
    /// </summary>
    public static SpawnManager instance;

    public delegate void WaveHandler(int waveID);
    /// <summary>
    /// onWaveStartSpawnE receives waveCount after it is incremented, so the first wave reports 1.
    /// onWaveClearedE receives the zero-based waveIndex, so the same wave reports 0.
    /// </summary>
    public static event WaveHandler onWaveStartSpawnE;
    public static event WaveHandler onWaveClearedE;

    public Wave[] waves = new Wave[0];
    public PathTD defaultPath;

    public GameObject SpawnButtonPrefab;
    public Transform SpawnButtonParent;
    public List<GameObject> AllSpawnButton = new List<GameObject>();

    public bool isAutoSpawn = true;
    public bool manuallySpawned;
    public float spawnProgress;

    // waves sent so far, and how many of them the player called himself
    public int waveCount;
    public int selfCount;

    /// <summary>
    /// Increases by one for every creep sent in any wave, and each creep gets its value through
    /// Init.
    /// </summary>
    private int unitID;
    /// <summary>
    /// The two lists are parallel: activeUnitWaves[i] is the wave of activeUnits[i], so every add
    /// and every remove must touch both lists.
    /// </summary>
    private List<UnitCreep> activeUnits = new List<UnitCreep>();
    private List<Wave> activeUnitWaves = new List<Wave>();

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // AutoLevelWaves runs before the indexing loop, so whatever waves it leaves are the ones
        // that get indexed and given buttons.
        AutoLevelSpawner autoLevel = GetComponent<AutoLevelSpawner>();
        if (autoLevel != null)
            autoLevel.AutoLevelWaves();

        for (int i = 0; i < waves.Length; i++)
        {
            waves[i].waveIndex = i;
            foreach (SubWave sub in waves[i].subWaves)
                sub.SetUnitComponent();
        }

        // Only the first wave gets buttons here. Each later wave gets its buttons when the wave
        // before it is sent.
        if (waves.Length > 0)
            waves[0].GenerateSpawnButton();

        // The level's settings say whether waves come by themselves, and how long the first one waits.
        isAutoSpawn = LevelConfiger.Instance.useAutoSpawn;
        // The coroutine is started by name because SpawnWave cancels it with StopCoroutine using
        // that same name.
        if (isAutoSpawn)
            StartCoroutine("AutoSpawnAfterDelay", LevelConfiger.Instance.AutoSpawnTime);
    }

    void Update()
    {
        CheckActiveUnits();
    }

    public static int GetCurrentWaveID()
    {
        return instance.waveCount;
    }

    public static int GetTotalWaveCount()
    {
        return instance.waves.Length;
    }

    public static void Spawn()
    {
        instance.SpawnWave();
    }

    void SpawnWave()
    {
        // Once every wave has been sent, further calls do nothing.
        if (waveCount >= waves.Length)
            return;

        // Cancels any pending auto wait, so a wave called by the player is not followed by a
        // second send from the old timer.
        StopCoroutine("AutoSpawnAfterDelay");
        if (GameControl.gameState == _GameState.Idle)
            GameControl.gameState = _GameState.Started;
        Wave wave = waves[waveCount];
        waveCount += 1;
        // If manuallySpawned was set, the wave counts as player-called. The flag is then cleared
        // for the next wave.
        if (manuallySpawned)
            selfCount += 1;
        manuallySpawned = false;
        spawnProgress = 0;

        UnSpawnAllSpawnButton();
        if (onWaveStartSpawnE != null)
            onWaveStartSpawnE(waveCount);

        foreach (SubWave sub in wave.subWaves)
            StartCoroutine(SpawnSubWave(wave, sub));
        // The wave can only become cleared after this timer marks it spawned.
        StartCoroutine(WaitSpawned(wave));

        if (waveCount < waves.Length)
        {
            waves[waveCount].GenerateSpawnButton();
            // The next auto wave waits this wave's spawn duration plus waveInterval, for example
            // 13 + 5 = 18 seconds. No timer starts after the last wave.
            StartCoroutine("AutoSpawnAfterDelay", wave.CalculateSpawnDuration() + wave.waveInterval);
        }
    }

    IEnumerator SpawnSubWave(Wave wave, SubWave sub)
    {
        yield return new WaitForSeconds(sub.delay);
        // The prefab's Unit must be a UnitCreep. Its values are the fallbacks for any override
        // left at its default.
        UnitCreep prefab = (UnitCreep)sub.GetUnitComponent();
        PathTD path = sub.path != null ? sub.path : defaultPath;
        for (int i = 0; i < sub.count; i++)
        {
            CheckActiveUnits();
            UnitCreep creep = ObjectPoolManager.Spawn(sub.unit).GetComponent<UnitCreep>();
            creep.HPAttribute.full = sub.overrideHP > 0 ? sub.overrideHP : prefab.HPAttribute.fullHPDefault;
            // A positive OverrideHPFactor scales the HP after the override is applied. For
            // example, overrideHP 100 with a factor of 1.5 gives 150.
            if (LevelConfiger.Instance != null && LevelConfiger.Instance.OverrideHPFactor > 0)
                creep.HPAttribute.full *= LevelConfiger.Instance.OverrideHPFactor;
            creep.moveSpeed = sub.overrideMoveSpd > 0 ? sub.overrideMoveSpd : prefab.moveSpeed;
            creep.lifeCost = sub.overrideLifeCost >= 0 ? sub.overrideLifeCost : prefab.lifeCost;
            creep.value = sub.overrideValue.Length > 0 ? (int[])sub.overrideValue.Clone() : (int[])prefab.value.Clone();
            creep.Init(path, unitID++);

            // Recorded together with its wave so CheckActiveUnits can later lower that wave's
            // count.
            activeUnits.Add(creep);
            activeUnitWaves.Add(wave);
            wave.activeUnitCount += 1;

            yield return new WaitForSeconds(sub.interval);
        }
    }

    IEnumerator WaitSpawned(Wave wave)
    {
        yield return new WaitForSeconds(wave.CalculateSpawnDuration());
        wave.spawned = true;
        CheckActiveUnits();
    }

    /// <summary>
    /// Sets spawnProgress each frame to elapsed time over delay, so 4 seconds into a 10-second wait
    /// gives 0.4. A delay of 0 or less skips the loop. At the end the wave is sent only if
    /// isAutoSpawn is still on.
    /// </summary>
    IEnumerator AutoSpawnAfterDelay(float delay)
    {
        float start = Time.time;
        while (Time.time - start < delay)
        {
            spawnProgress = (Time.time - start) / delay;
            yield return null;
        }
        spawnProgress = 1;
        if (isAutoSpawn)
            SpawnWave();
    }

    // A creep is gone once it died or got through; a wave whose creeps are all sent and gone is cleared.
    void CheckActiveUnits()
    {
        // Walks the list backwards so RemoveAt does not shift entries that have not been visited
        // yet.
        for (int i = activeUnits.Count - 1; i >= 0; i--)
        {
            UnitCreep creep = activeUnits[i];
            // A creep that is inactive in the hierarchy also counts as gone.
            if (!creep.dead && !creep.scored && creep.gameObject.activeInHierarchy)
                continue;
            activeUnitWaves[i].activeUnitCount -= 1;
            activeUnits.RemoveAt(i);
            activeUnitWaves.RemoveAt(i);
        }

        foreach (Wave wave in waves)
        {
            // The spawned flag keeps a wave from clearing while later creeps are still due. The
            // cleared flag keeps its gain from being paid twice.
            if (!wave.spawned || wave.cleared || wave.activeUnitCount > 0)
                continue;
            wave.cleared = true;
            // Only the first entry of resourceGain is paid.
            if (wave.resourceGain.Length > 0)
                GameControl.GainResource(wave.resourceGain[0]);
            if (onWaveClearedE != null)
                onWaveClearedE(wave.waveIndex);
            if (waves.All(w => w.cleared))
                GameControl.instance.GameOver(true);
        }
    }

    /// <summary>
    /// Returns every tracked button to the pool and then empties the list.
    /// </summary>
    public void UnSpawnAllSpawnButton()
    {
        foreach (GameObject button in AllSpawnButton)
            ObjectPoolManager.Unspawn(button);
        AllSpawnButton.Clear();
    }
}
