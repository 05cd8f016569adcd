/*
 * Runs the plug-in under xUnit against the game classes, with the plug-in loaded and woken once by
 * a static constructor so its settings exist and its Harmony patches are in place before any test.
 * Each test picks setting values with Set, builds game objects through Load, and asserts on the
 * numbers or text the patched game methods leave behind. Load fills fields first, then sends Awake
 * and Start as the engine does, so patches that run on waking see the fields they read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Amrv.ConfigurableCompany.content.model;
using HarmonyLib;
using Lethal_Company_Variables;
using UnityEngine;
using Xunit;

/// <summary>
/// Each feature through the plug-in as BepInEx loads it, once for the whole process, and the game's
/// objects as the engine wakes them. The tests share the settings, so each sets those it reads.
/// </summary>
public class PluginTests
{
    /// <summary>
    /// A static constructor runs once, before the first test touches the class, so the plug-in's
    /// Awake, which registers the settings and applies the patches, happens a single time per
    /// process.
    /// </summary>
    static PluginTests()
    {
        new GameObject("BepInEx_Manager").AddComponent<Plugin>().gameObject.SendMessage("Awake");
    }

    /// <summary>
    /// The short id goes through PluginConfigs.Name to find the setting. The value is an object so
    /// tests can also pass unparsable input such as "five".
    /// </summary>
    private static void Set(string id, object value) => Configuration.Choose(PluginConfigs.Name(id), value);

    /// <summary>
    /// The initializer runs before Awake and Start, as the engine fills serialized fields before
    /// waking. Fields set after Load returns would come too late for patches that read them on
    /// waking.
    /// </summary>
    private static T Load<T>(Action<T> serializedFields = null) where T : Component
    {
        T component = new GameObject().AddComponent<T>();
        serializedFields?.Invoke(component);
        component.gameObject.SendMessage("Awake");
        component.gameObject.SendMessage("Start");
        return component;
    }

    /// <summary>
    /// The counts are fixed so tests can trace them: power 4, 6 and 5 are scaled in the cap test.
    /// One shared enemy fills the outside and daytime lists so both outside spawn methods have
    /// something to place.
    /// </summary>
    private static SelectableLevel Level(LevelWeatherType weather = LevelWeatherType.None, params SpawnableEnemyWithRarity[] enemies)
    {
        var level = new SelectableLevel { PlanetName = "Test", currentWeather = weather, spawnProbabilityRange = 3, maxEnemyPowerCount = 4, maxOutsideEnemyPowerCount = 6, maxDaytimeEnemyPowerCount = 5 };
        level.Enemies.AddRange(enemies);
        var enemy = new SpawnableEnemyWithRarity { enemyType = new EnemyType { enemyName = "Test enemy" } };
        level.OutsideEnemies.Add(enemy);
        level.DaytimeEnemies.Add(enemy);
        return level;
    }

    [Fact]
    public void PluginRegistersEverySettingAndPatchesEveryGameClass()
    {
        // Every public Configuration field of PluginConfigs must be filled once the plug-in is
        // awake.
        Assert.All(typeof(PluginConfigs).GetFields().Where(field => field.FieldType == typeof(Configuration)), field => Assert.NotNull(field.GetValue(null)));
        var patched = Harmony.GetAllPatchedMethods().Select(method => method.DeclaringType.Name).ToHashSet();
        // Set equality demands patches on exactly these nine declaring types, no more and no
        // fewer.
        Assert.Equal(new HashSet<string> { "EnemyType", "GrabbableObject", "HangarShipDoor", "HUDManager", "RoundManager", "SelectableLevel", "StartOfRound", "Terminal", "TimeOfDay" }, patched);
    }

    [Fact]
    public void TimeOfDayAwakeSetsDeadlineDaysAndStartingCredits()
    {
        Set("deadline-days", 5);
        Set("starting-money", 1000);
        TimeOfDay timeOfDay = Load<TimeOfDay>();
        Assert.Equal(5, timeOfDay.quotaVariables.deadlineDaysAmount);
        Assert.Equal(5, timeOfDay.daysUntilDeadline);
        Assert.Equal(1000, timeOfDay.quotaVariables.startingCredits);

        // An unparsable value leaves the deadline at 3 days instead of failing.
        Set("deadline-days", "five");
        Assert.Equal(3, Load<TimeOfDay>().quotaVariables.deadlineDaysAmount);
    }

    [Fact]
    public void EnemyPlottingReadsTheDeadlineDaysAndAllThreeCountsAreScaled()
    {
        Set("deadline-days", 5);
        Set("enemy-spawn-multiplier", 1);
        // TimeOfDay is woken first so the deadline of 5 days is in place when enemy plotting reads
        // it.
        Load<TimeOfDay>();
        RoundManager roundManager = Load<RoundManager>(r => r.currentLevel = Level());
        roundManager.PlotOutEnemiesForNextHour();
        // The game's literal 3 would add |5 - 3| to the chance of 3.
        Assert.Equal(3, roundManager.enemySpawnTimes.Count);

        // The spawn time list is not cleared between calls, so doubling adds 6 to the earlier 3.
        // Each of the two outside spawn methods then places 6.
        Set("enemy-spawn-multiplier", 2);
        roundManager.PlotOutEnemiesForNextHour();
        roundManager.SpawnDaytimeEnemiesOutside();
        roundManager.SpawnEnemiesOutside();
        Assert.Equal(3 + 6, roundManager.enemySpawnTimes.Count);
        Assert.Equal(6 + 6, roundManager.SpawnedEnemies.Count);

        // At half, the daytime count that doubling made 6 becomes 1.5, which the test expects to
        // come out as 2 enemies.
        Set("enemy-spawn-multiplier", 0.5);
        roundManager.SpawnDaytimeEnemiesOutside();
        Assert.Equal(6 + 6 + 2, roundManager.SpawnedEnemies.Count);
    }

    [Fact]
    public void DeathPenaltyIsRoundedToTwoDecimalsPerDeadPlayerWithoutBody()
    {
        Set("starting-money", 1000);
        Load<TimeOfDay>();
        // ApplyPenalty(3, 1) leaves two players charged. At 0.2 that takes 40% of 1000, leaving
        // 600. 0.456 rounds to 0.46, so 92% is taken and 80 is left.
        foreach (var (penalty, credits) in new[] { (0.2f, 600), (0.456f, 80) })
        {
            Set("death-penalty", penalty);
            HUDManager hud = Load<HUDManager>(h => h.terminalScript = Load<Terminal>());
            hud.ApplyPenalty(3, 1);
            Assert.Equal(credits, hud.terminalScript.groupCredits);
        }
    }

    [Fact]
    public void StartOfRoundAwakeRemovesTheShipItemLimitOnlyWhenDisabled()
    {
        Set("disable-ship-item-limit", true);
        // Enabled, the limit becomes int.MaxValue; disabled, the game's 45 stays.
        Assert.Equal(int.MaxValue, Load<StartOfRound>().maxShipItemCapacity);
        Set("disable-ship-item-limit", false);
        Assert.Equal(45, Load<StartOfRound>().maxShipItemCapacity);
    }

    [Fact]
    public void EnemyPowerAndCapAreScaledFromTheGameValuesOnEveryAwake()
    {
        Set("enemy-power-multiplier", 2);
        Set("enemy-cap-multiplier", 1.5);
        SelectableLevel level = Level();
        var three = new EnemyType { enemyName = "Cap three", MaxCount = 3 };
        var five = new EnemyType { enemyName = "Cap five", MaxCount = 5 };
        // The level and enemy types are never handed to StartOfRound, yet waking it scales them.
        // Power 2 turns 4, 6 and 5 into 8, 12 and 10. Cap 1.5 turns 3 into 4.5 and 5 into 7.5,
        // expected as 4 and 8, halves going to the even neighbour. The second pass must match the
        // first, so scaling starts again from the game values instead of compounding.
        for (int awake = 0; awake < 2; awake++)
        {
            Load<StartOfRound>();
            Assert.Equal((8, 12, 10), (level.maxEnemyPowerCount, level.maxOutsideEnemyPowerCount, level.maxDaytimeEnemyPowerCount));
            Assert.Equal((4, 8), (three.MaxCount, five.MaxCount));
        }
    }

    [Fact]
    public void SpawnProbabilityOfOneEnemyScalesItsRarityOnEveryLevel()
    {
        var chosen = new EnemyType { enemyName = "Chosen Enemy" };
        var other = new EnemyType { enemyName = "Other enemy" };
        SelectableLevel[] levels = { Level(enemies: new[] { new SpawnableEnemyWithRarity { enemyType = chosen, rarity = 40 }, new SpawnableEnemyWithRarity { enemyType = other, rarity = 40 } }), Level(enemies: new SpawnableEnemyWithRarity { enemyType = chosen, rarity = 30 }) };
        // The id is expected to select "Chosen Enemy" by name. Its rarity halves on both levels,
        // 40 to 20 and 30 to 15, while the other enemy keeps 40.
        Set("spawn-probability-chosen_enemy", 0.5);
        for (int awake = 0; awake < 2; awake++)
        {
            Load<StartOfRound>();
            Assert.Equal(new[] { 20, 40, 15 }, levels.SelectMany(level => level.Enemies).Select(enemy => enemy.rarity));
        }
    }

    [Fact]
    public void HiddenWeatherShowsUnknownOnTheMapScreenAndInTheTerminal()
    {
        SelectableLevel rainy = Level(LevelWeatherType.Rainy);
        StartOfRound startOfRound = Load<StartOfRound>(s => s.currentLevel = rainy);
        // The terminal is never woken; only its catalogue and text processing take part.
        Terminal terminal = new GameObject().AddComponent<Terminal>();
        terminal.moonsCatalogueList = new[] { rainy };
        // In the terminal, hidden weather replaces the bracketed name. The shown case expects
        // "(Rainy)" and the hidden case "(Unknown)" with no doubled brackets.
        foreach (var (hide, weather) in new[] { (true, "(Unknown)"), (false, "Rainy") })
        {
            Set("hide-weather", hide);
            startOfRound.SetMapScreenInfoToCurrentLevel();
            Assert.Contains("Weather: " + weather, startOfRound.screenLevelDescription.text);
            Assert.Equal("Rend " + (hide ? weather : "(" + weather + ")"), terminal.TextPostProcess("Rend [planetTime]", null));
        }

        Set("hide-weather", true);
        // A level with no weather still shows (Unknown) once hiding is on.
        startOfRound.currentLevel = Level();
        startOfRound.SetMapScreenInfoToCurrentLevel();
        Assert.EndsWith("Weather: (Unknown)", startOfRound.screenLevelDescription.text);
    }

    [Fact]
    public void RoundManagerAwakeSetsScrapAmountAndValueMultipliers()
    {
        Set("scrap-amount-multiplier", 2);
        Set("scrap-price-multiplier", 2);
        RoundManager roundManager = Load<RoundManager>();
        Assert.Equal(2f, roundManager.scrapAmountMultiplier);
        // A price multiplier of 2 is expected as 0.8, twice 0.4.
        Assert.Equal(0.8f, roundManager.scrapValueMultiplier);
    }

    [Fact]
    public void ApparatusKeyAndHiveThatStartInTheLevelAreRepriced()
    {
        Set("scrap-price-multiplier", 2);
        // The scan node is added to the same GameObject before waking, so repricing can update
        // both values. GetComponentInChildren finds it there afterwards.
        GrabbableObject Item<T>(string name, int value, bool kept = false) where T : GrabbableObject => Load<T>(item =>
        {
            item.itemProperties = new Item { name = name };
            item.scrapValue = value;
            item.scrapPersistedThroughRounds = kept;
            item.gameObject.AddComponent<ScanNodeProperties>().scrapValue = value;
        });
        GrabbableObject apparatus = Item<LungProp>("LungApparatus", 80);
        Assert.Equal((160, 160), (apparatus.scrapValue, apparatus.gameObject.GetComponentInChildren<ScanNodeProperties>().scrapValue));
        Assert.Equal(6, Item<KeyItem>("Key", 3).scrapValue);
        Assert.Equal(100, Item<GrabbableObject>("RedLocustHive", 50).scrapValue);
        // An airhorn is not repriced, and neither is an apparatus kept from an earlier round.
        Assert.Equal(52, Item<GrabbableObject>("Airhorn", 52).scrapValue);
        Assert.Equal(80, Item<LungProp>("LungApparatus", 80, kept: true).scrapValue);
    }

    [Fact]
    public void ShipDoorHydraulicTimeIsSetWhenTheDoorStartsAndNeverNegative()
    {
        Set("door-hydraulic-time", 20);
        Assert.Equal(20f, Load<HangarShipDoor>().doorPowerDuration);
        Set("door-hydraulic-time", -5);
        // A negative time is raised to 0.
        Assert.Equal(0f, Load<HangarShipDoor>().doorPowerDuration);
    }

    [Fact]
    public void SignalTranslatorShowsTheWholeMessageOnlyWithTheLimitDisabled()
    {
        HUDManager hud = Load<HUDManager>();
        Terminal terminal = new GameObject().AddComponent<Terminal>();
        // With the limit on, the 18-letter message is cut to its first 10 letters. With it off,
        // even 40 letters pass whole.
        foreach (var (disabled, message, shown) in new[] { (false, "HELLOWORLDFROMSHIP", "HELLOWORLD"), (true, "HELLOWORLDFROMSHIP", "HELLOWORLDFROMSHIP"), (true, new string('A', 40), new string('A', 40)) })
        {
            Set("disable-signal-translator-limit", disabled);
            terminal.screenText.text = "transmit " + message;
            terminal.ParsePlayerSentence();
            Assert.Equal(shown, hud.signalTranslatorText.text);
        }
    }
}
