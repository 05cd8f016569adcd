// Stand-in for the game's own classes: the fields and methods that the plug-in patches or reads,
// with the game's values and the IL shapes that its transpilers look for. The stubs project is built
// without optimisation, so locals keep their declaration order.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public enum LevelWeatherType
{
    None,
    Rainy,
    Stormy,
    Foggy,
    Flooded,
    Eclipsed
}

public class EnemyType : ScriptableObject
{
    public string enemyName;
    public int MaxCount = 1;
}

public class SpawnableEnemyWithRarity
{
    public EnemyType enemyType;
    public int rarity;
}

public class SelectableLevel : ScriptableObject
{
    public string PlanetName;
    public LevelWeatherType currentWeather;
    public float spawnProbabilityRange;
    public int maxEnemyPowerCount;
    public int maxOutsideEnemyPowerCount;
    public int maxDaytimeEnemyPowerCount;
    public List<SpawnableEnemyWithRarity> Enemies = new List<SpawnableEnemyWithRarity>();
    public List<SpawnableEnemyWithRarity> OutsideEnemies = new List<SpawnableEnemyWithRarity>();
    public List<SpawnableEnemyWithRarity> DaytimeEnemies = new List<SpawnableEnemyWithRarity>();
}

public class QuotaSettings
{
    public int deadlineDaysAmount = 3;
    public int startingCredits = 60;
}

public class TimeOfDay : MonoBehaviour
{
    public static TimeOfDay Instance;
    public QuotaSettings quotaVariables = new QuotaSettings();
    public int daysUntilDeadline;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        daysUntilDeadline = quotaVariables.deadlineDaysAmount;
    }
}

public class StartOfRound : MonoBehaviour
{
    public int maxShipItemCapacity = 45;
    public SelectableLevel currentLevel;
    public TextMeshProUGUI screenLevelDescription = new TextMeshProUGUI();

    private void Awake()
    {
    }

    public void SetMapScreenInfoToCurrentLevel()
    {
        string weather = currentLevel.currentWeather == LevelWeatherType.None ? "" : "Weather: " + currentLevel.currentWeather + "\n";
        screenLevelDescription.text = "Orbiting: " + currentLevel.PlanetName + "\n" + weather;
    }
}

public class RoundManager : MonoBehaviour
{
    public float scrapValueMultiplier = 0.4f;
    public float scrapAmountMultiplier = 1f;
    public SelectableLevel currentLevel;
    public List<EnemyType> SpawnedEnemies = new List<EnemyType>();
    public List<int> enemySpawnTimes = new List<int>();

    private void Awake()
    {
    }

    /// <summary>
    /// The count is local 2.
    /// </summary>
    public void SpawnDaytimeEnemiesOutside()
    {
        SelectableLevel level = currentLevel;
        List<SpawnableEnemyWithRarity> enemies = level.DaytimeEnemies;
        int count = (int) level.spawnProbabilityRange;
        for (int i = 0; i < count; i++)
        {
            SpawnedEnemies.Add(enemies[i % enemies.Count].enemyType);
        }
    }

    /// <summary>
    /// The chance rises by how far the days left are from 3; the count is local 3.
    /// </summary>
    public void PlotOutEnemiesForNextHour()
    {
        SelectableLevel level = currentLevel;
        int daysUntilDeadline = TimeOfDay.Instance.daysUntilDeadline;
        float spawnChance = level.spawnProbabilityRange + Math.Abs(daysUntilDeadline - 3);
        int count = (int) spawnChance;
        for (int i = 0; i < count; i++)
        {
            enemySpawnTimes.Add(i);
        }
    }

    /// <summary>
    /// The count is local 3.
    /// </summary>
    public void SpawnEnemiesOutside()
    {
        SelectableLevel level = currentLevel;
        List<SpawnableEnemyWithRarity> enemies = level.OutsideEnemies;
        float spawnChance = level.spawnProbabilityRange;
        int count = (int) spawnChance;
        for (int i = 0; i < count; i++)
        {
            SpawnedEnemies.Add(enemies[i % enemies.Count].enemyType);
        }
    }
}

public class TerminalNode : ScriptableObject
{
    public string displayText;
}

public class Terminal : MonoBehaviour
{
    private const string PLANET_TIME = "[planetTime]";

    public int groupCredits;
    public SelectableLevel[] moonsCatalogueList;
    public TextMeshProUGUI screenText = new TextMeshProUGUI();

    private void Start()
    {
        groupCredits = TimeOfDay.Instance.quotaVariables.startingCredits;
    }

    /// <summary>
    /// Puts each moon's weather, in brackets, in place of its [planetTime].
    /// </summary>
    public string TextPostProcess(string modifiedDisplayText, TerminalNode node)
    {
        foreach (SelectableLevel level in moonsCatalogueList)
        {
            int at = modifiedDisplayText.IndexOf(PLANET_TIME, StringComparison.Ordinal);
            if (at == -1)
            {
                break;
            }
            string weather = level.currentWeather == LevelWeatherType.None ? "" : "(" + level.currentWeather + ")";
            modifiedDisplayText = modifiedDisplayText.Remove(at, PLANET_TIME.Length).Insert(at, weather);
        }
        return modifiedDisplayText;
    }

    /// <summary>
    /// Reads the line typed on the screen: "transmit message" sends at most 10 characters of the
    /// message to the signal translator.
    /// </summary>
    public void ParsePlayerSentence()
    {
        string[] words = screenText.text.Split(' ', 2);
        if (words[0] == "transmit" && words.Length == 2)
        {
            string message = words[1];
            HUDManager.Instance.UseSignalTranslatorServerRpc(message.Substring(0, Math.Min(message.Length, 10)));
        }
    }
}

public class HUDManager : MonoBehaviour
{
    public static HUDManager Instance;
    public Terminal terminalScript;
    public TextMeshProUGUI signalTranslatorText = new TextMeshProUGUI();

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The server refuses a message longer than 12 characters.
    /// </summary>
    public void UseSignalTranslatorServerRpc(string signalMessage)
    {
        if (signalMessage.Length > 12)
        {
            return;
        }
        UseSignalTranslatorClientRpc(signalMessage);
    }

    /// <summary>
    /// Each client shows at most 10 characters.
    /// </summary>
    public void UseSignalTranslatorClientRpc(string signalMessage)
    {
        signalTranslatorText.text = signalMessage.Substring(0, Math.Min(signalMessage.Length, 10));
    }

    /// <summary>
    /// Takes 0.2 of the group's credits for each dead player whose body was not recovered.
    /// </summary>
    public void ApplyPenalty(int playersDead, int bodiesInsured)
    {
        int credits = terminalScript.groupCredits;
        terminalScript.groupCredits -= (int) (credits * 0.2f * (playersDead - bodiesInsured));
    }
}

public class Item : ScriptableObject
{
}

public class ScanNodeProperties : MonoBehaviour
{
    public int scrapValue;
}

public class GrabbableObject : MonoBehaviour
{
    public Item itemProperties;
    public int scrapValue;
    public bool scrapPersistedThroughRounds;

    public virtual void Start()
    {
    }

    public void SetScrapValue(int setValueTo)
    {
        scrapValue = setValueTo;
        ScanNodeProperties scanNode = gameObject.GetComponentInChildren<ScanNodeProperties>();
        if (scanNode != null)
        {
            scanNode.scrapValue = setValueTo;
        }
    }
}

public class LungProp : GrabbableObject
{
}

public class KeyItem : GrabbableObject
{
}

public class HangarShipDoor : MonoBehaviour
{
    public float doorPowerDuration = 30f;

    private void Start()
    {
    }
}
