// The host's part: loads the plug-in as BepInEx does, takes the user's settings as id=value
// arguments and the lines typed at the terminal from standard input, lets the game create its
// levels and enemy types and play a round, and prints what each setting changed.
using System;
using System.Collections.Generic;
using System.Linq;
using Amrv.ConfigurableCompany.content.model;
using BepInEx;
using Lethal_Company_Variables;
using UnityEngine;

// Each argument is ID=value with the prefixed ID, such as lcv_deadline-days=5; choosing before the
// plug-in's Awake means each setting is built already holding the chosen value.
foreach (string arg in args)
{
    string[] setting = arg.Split('=', 2);
    // The value stays a string; Get converts it at each read with the invariant culture.
    Configuration.Choose(setting[0], setting[1]);
}

GameObject manager = new GameObject("BepInEx_Manager");
// Adds every class marked BepInPlugin, as BepInEx finds plug-ins; SendMessage then runs each one's
// Awake, which patches the game before the enemy types below are constructed, so the constructor
// postfix caches them.
foreach (Type type in typeof(Plugin).Assembly.GetTypes().Where(type => type.IsDefined(typeof(BepInPlugin), false)))
{
    manager.AddComponent(type);
}
manager.SendMessage("Awake");

// The game loads its enemy types and levels, filling their fields after the constructor.
EnemyType bracken = new EnemyType { enemyName = "Flowerman", MaxCount = 3 };
EnemyType hoardingBug = new EnemyType { enemyName = "Hoarding bug", MaxCount = 5 };
EnemyType eyelessDog = new EnemyType { enemyName = "MouthDog", MaxCount = 3 };
EnemyType manticoil = new EnemyType { enemyName = "Manticoil", MaxCount = 5 };
SelectableLevel[] levels =
{
    Level("41 Experimentation", LevelWeatherType.Rainy, 4, 40),
    Level("8 Titan", LevelWeatherType.None, 10, 20)
};

// Loaded first because its Awake sets TimeOfDay.Instance, which Terminal.Start and
// PlotOutEnemiesForNextHour read.
TimeOfDay timeOfDay = Load<TimeOfDay>(null);
Console.WriteLine($"> TimeOfDay: deadline {timeOfDay.quotaVariables.deadlineDaysAmount} days ({timeOfDay.daysUntilDeadline} left), starting credits {timeOfDay.quotaVariables.startingCredits}");
Terminal terminal = Load<Terminal>(t => t.moonsCatalogueList = levels);
// Awake sets HUDManager.Instance, through which ParsePlayerSentence reaches the signal translator;
// terminalScript gives ApplyPenalty the credits.
HUDManager hud = Load<HUDManager>(h => h.terminalScript = terminal);

StartOfRound startOfRound = null;
// Two Awakes over the same shared levels and enemy types show whether a change made on Awake is
// applied again on the second one.
for (int awake = 1; awake <= 2; awake++)
{
    startOfRound = Load<StartOfRound>(null);
    Console.WriteLine($"> StartOfRound Awake {awake}: ship item capacity {startOfRound.maxShipItemCapacity}");
    foreach (SelectableLevel level in levels)
    {
        string rarities = string.Join(", ", level.Enemies.Select(enemy => $"{enemy.enemyType.enemyName} {enemy.rarity}"));
        Console.WriteLine($">   {level.PlanetName}: power {level.maxEnemyPowerCount}/{level.maxOutsideEnemyPowerCount}/{level.maxDaytimeEnemyPowerCount}, rarities {rarities}");
    }
    Console.WriteLine(">   enemy caps: " + string.Join(", ", new[] { bracken, hoardingBug, eyelessDog, manticoil }.Select(enemy => $"{enemy.enemyName} {enemy.MaxCount}")));
}

startOfRound.currentLevel = levels[0];
// Unpatched, Experimentation's rain gives Orbiting: 41 Experimentation | Weather: Rainy | as the
// printed line.
startOfRound.SetMapScreenInfoToCurrentLevel();
Console.WriteLine($"> Map screen: {startOfRound.screenLevelDescription.text.Replace("\n", " | ")}");
// Each [planetTime] takes the next moon's weather in catalogue order; unpatched this gives
// Experimentation (Rainy) | Titan followed by nothing, since Titan has no weather.
Console.WriteLine($"> Terminal: {terminal.TextPostProcess("Experimentation [planetTime] | Titan [planetTime]", new TerminalNode())}");

RoundManager roundManager = Load<RoundManager>(r => r.currentLevel = levels[0]);
Console.WriteLine($"> RoundManager: scrap amount multiplier {roundManager.scrapAmountMultiplier}, scrap value multiplier {roundManager.scrapValueMultiplier}");
roundManager.SpawnDaytimeEnemiesOutside();
Console.WriteLine($"> Daytime enemies spawned outside: {roundManager.SpawnedEnemies.Count}");
// Unpatched, 3 + |3 days left - 3| gives 3 spawn times.
roundManager.PlotOutEnemiesForNextHour();
Console.WriteLine($"> Enemies plotted for the next hour: {roundManager.enemySpawnTimes.Count}");
roundManager.SpawnedEnemies.Clear();
roundManager.SpawnEnemiesOutside();
Console.WriteLine($"> Nighttime enemies spawned outside: {roundManager.SpawnedEnemies.Count}");

// Each entry is its own object whose Start, run by Load, goes through the GrabbableObject Start
// postfix; only the last has scrapPersistedThroughRounds set.
var items = new Dictionary<string, GrabbableObject>
{
    ["apparatus"] = Item<LungProp>("LungApparatus", 80, false),
    ["key"] = Item<KeyItem>("Key", 3, false),
    ["hive"] = Item<GrabbableObject>("RedLocustHive", 50, false),
    ["plain scrap"] = Item<GrabbableObject>("Airhorn", 52, false),
    ["hive kept from an earlier round"] = Item<GrabbableObject>("RedLocustHive", 50, true)
};
foreach (var item in items)
{
    // Both values are printed because SetScrapValue updates the scan node too, while writing
    // scrapValue alone leaves the scan node at the value set when the item was made.
    Console.WriteLine($"> Item {item.Key}: worth {item.Value.scrapValue}, scan node {item.Value.gameObject.GetComponentInChildren<ScanNodeProperties>().scrapValue}");
}
Console.WriteLine($"> Ship door power duration: {Load<HangarShipDoor>(null).doorPowerDuration}");

Console.WriteLine("Type terminal lines, such as \"transmit HELLO\"; an empty line or the end of input goes on.");
while (Console.ReadLine() is string line && line != "")
{
    // ParsePlayerSentence reads the screen text, so the typed line goes there first; transmit
    // HELLO passes through the 10-character cut, the server's 12-character check and the client's
    // 10.
    terminal.screenText.text = line;
    terminal.ParsePlayerSentence();
    Console.WriteLine($"> Signal translator: {hud.signalTranslatorText.text}");
}

int credits = terminal.groupCredits;
// Unpatched, 60 credits lose (int)(60 × 0.2 × 2) = 24, leaving 36.
hud.ApplyPenalty(2, 0);
Console.WriteLine($"> Round ended with 2 dead players, no bodies recovered: credits {credits} -> {terminal.groupCredits}");

// Scene objects get their serialized fields, then Awake, then Start.
static T Load<T>(Action<T> serializedFields) where T : Component
{
    T component = new GameObject(typeof(T).Name).AddComponent<T>();
    serializedFields?.Invoke(component);
    component.gameObject.SendMessage("Awake");
    component.gameObject.SendMessage("Start");
    return component;
}

// Not static, since it uses the enemy types declared above; Titan with power 10 gets limits 10, 12
// and 14 and Bracken rarity 20.
SelectableLevel Level(string planetName, LevelWeatherType weather, int power, int brackenRarity)
{
    return new SelectableLevel
    {
        PlanetName = planetName,
        currentWeather = weather,
        spawnProbabilityRange = 3,
        maxEnemyPowerCount = power,
        maxOutsideEnemyPowerCount = power + 2,
        maxDaytimeEnemyPowerCount = power + 4,
        Enemies = { new SpawnableEnemyWithRarity { enemyType = bracken, rarity = brackenRarity }, new SpawnableEnemyWithRarity { enemyType = hoardingBug, rarity = 60 } },
        OutsideEnemies = { new SpawnableEnemyWithRarity { enemyType = eyelessDog, rarity = 30 } },
        DaytimeEnemies = { new SpawnableEnemyWithRarity { enemyType = manticoil, rarity = 50 } }
    };
}

// T picks the component class, so apparatus and key are LungProp and KeyItem objects that a patch
// can tell apart from a plain GrabbableObject.
static GrabbableObject Item<T>(string name, int value, bool keptFromEarlierRound) where T : GrabbableObject
{
    return Load<T>(item =>
    {
        item.itemProperties = new Item { name = name };
        item.scrapValue = value;
        item.scrapPersistedThroughRounds = keptFromEarlierRound;
        item.gameObject.AddComponent<ScanNodeProperties>().scrapValue = value;
    });
}
