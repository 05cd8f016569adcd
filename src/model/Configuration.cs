/*
 * Turns the values read from Configs into changes to game objects and is called from the Harmony
 * patches at fixed points. Awake-time setters overwrite fields on TimeOfDay, StartOfRound,
 * RoundManager and the ship door. Multiplier passes walk Caches.Levels and Caches.EnemyTypes and
 * scale reflected fields through CacheObject backups. The spawn-count methods, GetMaxDeadlineDays
 * and SignalTranslatorTerminalFix return values that transpiled game IL uses in place of its own.
 * Spawn rarities are scaled from originals kept in _originalEnemyRarities, and weather text is
 * rewritten only while HIDE_WEATHER is on.
 */
using Amrv.ConfigurableCompany;
using Amrv.ConfigurableCompany.content.model;
using Lethal_Company_Variables.cache;
using System;
using System.Collections.Generic;
using System.Reflection;
using static Lethal_Company_Variables.Configs;

namespace Lethal_Company_Variables.model
{
    /// <summary>
    /// The private constructor blocks instances, so only the static members are used.
    /// </summary>
    class Configuration
    {
        /// <summary>
        /// Keyword to look for
        /// </summary>
        public const string WEATHER_KEYWORD = "Weather";
        /// <summary>
        /// String to look for when editing the screen.
        /// </summary>
        public const string WEATHER_STRING_PLACEHOLDER = "[planetTime]";
        /// <summary>
        /// String to substitute by.
        /// </summary>
        public const string WEATHER_STRING_UNKNOWN = "(Unknown)";

        /// <summary>
        /// Each field is looked up once by exact name with GetField's default binding (public
        /// instance or static); a null here would make the CacheObject calls that receive it throw.
        /// </summary>
        public static readonly FieldInfo FIELD_MAX_COUNT = typeof(EnemyType).GetField("MaxCount");
        public static readonly FieldInfo FIELD_MAX_ENEMY_POWER_COUNT = typeof(SelectableLevel).GetField("maxEnemyPowerCount");
        public static readonly FieldInfo FIELD_MAX_OUTSIDE_ENEMY_POWER_COUNT = typeof(SelectableLevel).GetField("maxOutsideEnemyPowerCount");
        public static readonly FieldInfo FIELD_MAX_DAYTIME_ENEMY_POWER_COUNT = typeof(SelectableLevel).GetField("maxDaytimeEnemyPowerCount");

        /// <summary>
        /// Original value of the weird 0.4 multiplier scrap gets.
        /// </summary>
        private const float SCRAP_MULTIPLIER_BASE = 0.4f;

        /// <summary>
        /// Length limits for signal translator messages: the NORMAL values are handed out while
        /// DISABLE_SIGNAL_TRANSLATOR_LIMIT is off, and the PATCHED ones while it is on.
        /// </summary>
        private const int SIGNAL_TRANSLATOR_SERVER_CHECK_LENGTH_NORMAL = 12;
        private const int SIGNAL_TRANSLATOR_SERVER_CHECK_LENGTH_PATCHED = 128;
        private const int SIGNAL_TRANSLATOR_CLIENT_CHECK_LENGTH_NORMAL = 10;
        private const int SIGNAL_TRANSLATOR_CLIENT_CHECK_LENGTH_PATCHED = 126;
        
        private Configuration() { }

        #region DEADLINE RELATED CONFIG

        /// <summary>
        /// Called from the TimeOfDay Awake postfix; the value stored here is what
        /// GetMaxDeadlineDays later reads back through TimeOfDay.Instance.
        /// </summary>
        public static void UpdateDeadlineDays(TimeOfDay timeOfDay)
        {
            Plugin.Debug($"Changed deadline days from {timeOfDay.quotaVariables.deadlineDaysAmount} to {DEADLINE_DAYS}");
            timeOfDay.quotaVariables.deadlineDaysAmount = DEADLINE_DAYS;
        }

        /// <summary>
        /// Called by the transpiled PlotOutEnemiesForNextHour where a literal 3 used to be loaded,
        /// so with DEADLINE_DAYS 5 that spot now sees 5.
        /// </summary>
        public static int GetMaxDeadlineDays()
        {
            return TimeOfDay.Instance.quotaVariables.deadlineDaysAmount;
        }

        /// <summary>
        /// Rounds to two decimals, e.g. 0.256 becomes 0.26.
        /// </summary>
        public static float GetDeathPenalty()
        {
            return (float) Math.Round(DEATH_PENALTY, 2);
        }

        #endregion

        #region STARTING_MONEY

        public static void ModifyStartingCredits(TimeOfDay timeOfDay)
        {
            timeOfDay.quotaVariables.startingCredits = STARTING_MONEY;
        }

        #endregion

        #region SHIP LIMIT

        public static void RemoveShipItemLimit(StartOfRound startOfRound)
        {
            // When the setting is off, the capacity is assigned to itself and the game's value
            // stays; when it is on, int.MaxValue lifts the cap.
            startOfRound.maxShipItemCapacity = DISABLE_SHIP_ITEM_LIMIT ? int.MaxValue : startOfRound.maxShipItemCapacity;
        }

        #endregion

        #region ENEMY_CAP

        public static void MultiplyEnemyCap()
        {
            Caches.EnemyTypes.Modify(MultiplyCap_Action);
        }

        /// <summary>
        /// On the first pass the field has no backup, so its current value is saved and then
        /// scaled, e.g. MaxCount 3 with multiplier 1.5 gives Math.Round(4.5) = 4, because
        /// Math.Round rounds halves to even. When a backup exists, it is restored and dropped
        /// before the value is read and scaled.
        /// </summary>
        private static void MultiplyCap_Action(CacheObject<EnemyType> cache)
        {
            if (cache.IsModified(FIELD_MAX_COUNT))
            {
                cache.Restore(FIELD_MAX_COUNT, true);
            }
            else
            {
                cache.Backup(FIELD_MAX_COUNT);
            }

            // The unboxing cast requires MaxCount to hold an int.
            int before = (int)cache.GetValue(FIELD_MAX_COUNT);
            cache.SetValue(FIELD_MAX_COUNT, (int) Math.Round(before * ENEMY_CAP_MULTIPLIER));
            
            Plugin.Debug($"Changed enemy {cache.Value.enemyName} cap {before} => {cache.Value.MaxCount}");
        }

        #endregion

        #region ENEMY_POWER
        /// <summary>
        /// The StartOfRound argument is not read. Each of the three passes scales one power field
        /// of every cached level with the same backup and restore steps as MultiplyCap_Action, e.g.
        /// maxEnemyPowerCount 7 with multiplier 1.5 gives Math.Round(10.5) = 10.
        /// </summary>
        public static void MultiplyEnemyPower(StartOfRound round)
        {
            Caches.Levels.Modify(MultiplyPower_Normal);
            Caches.Levels.Modify(MultiplyPower_Outside);
            Caches.Levels.Modify(MultiplyPower_Daytime);
        }

        private static void MultiplyPower_Normal(CacheObject<SelectableLevel> cache)
        {
            if (cache.IsModified(FIELD_MAX_ENEMY_POWER_COUNT))
            {
                cache.Restore(FIELD_MAX_ENEMY_POWER_COUNT);
            }
            else
            {
                cache.Backup(FIELD_MAX_ENEMY_POWER_COUNT);
            }

            int before = (int) cache.GetValue(FIELD_MAX_ENEMY_POWER_COUNT);
            cache.SetValue(FIELD_MAX_ENEMY_POWER_COUNT, (int) Math.Round(before * ENEMY_POWER_MULTIPLIER));
            
            Plugin.Debug($"{cache.Value.PlanetName} changed MAX NORMAL POWER {before} -> {cache.Value.maxEnemyPowerCount}");
        }

        private static void MultiplyPower_Outside(CacheObject<SelectableLevel> cache)
        {
            if (cache.IsModified(FIELD_MAX_OUTSIDE_ENEMY_POWER_COUNT))
            {
                cache.Restore(FIELD_MAX_OUTSIDE_ENEMY_POWER_COUNT);
            }
            else
            {
                cache.Backup(FIELD_MAX_OUTSIDE_ENEMY_POWER_COUNT);
            }

            int before = (int) cache.GetValue(FIELD_MAX_OUTSIDE_ENEMY_POWER_COUNT);
            cache.SetValue(FIELD_MAX_OUTSIDE_ENEMY_POWER_COUNT, (int) Math.Round(before * ENEMY_POWER_MULTIPLIER));
            
            Plugin.Debug($"{cache.Value.PlanetName} changed MAX OUTSIDE POWER {before} -> {cache.Value.maxOutsideEnemyPowerCount}");
        }
        
        private static void MultiplyPower_Daytime(CacheObject<SelectableLevel> cache)
        {
            if (cache.IsModified(FIELD_MAX_DAYTIME_ENEMY_POWER_COUNT))
            {
                cache.Restore(FIELD_MAX_DAYTIME_ENEMY_POWER_COUNT);
            }
            else
            {
                cache.Backup(FIELD_MAX_DAYTIME_ENEMY_POWER_COUNT);
            }

            int before = (int) cache.GetValue(FIELD_MAX_DAYTIME_ENEMY_POWER_COUNT);
            cache.SetValue(FIELD_MAX_DAYTIME_ENEMY_POWER_COUNT, (int) Math.Round(before * ENEMY_POWER_MULTIPLIER));
            
            Plugin.Debug($"{cache.Value.PlanetName} changed MAX DAYTIME POWER {before} -> {cache.Value.maxDaytimeEnemyPowerCount}");
        }
        #endregion

        #region ENEMY_SPAWN

        /// <summary>
        /// Receives the game's computed count from transpiled RoundManager code and returns the
        /// scaled count, e.g. 3 with multiplier 1.5 gives Math.Round(4.5) = 4, and a multiplier of
        /// 0 gives 0.
        /// </summary>
        public static int UpdateDaytimeOutsideEnemyAmount(int initial)
        {
            Plugin.Info($"Outside daytime enemy spawn multiplier: {initial} -> {(int)Math.Round(initial * ENEMY_SPAWN_MULTIPLIER)}");
            return (int) Math.Round(initial * ENEMY_SPAWN_MULTIPLIER);
        }
        
        /// <summary>
        /// Same rounding as UpdateDaytimeOutsideEnemyAmount, applied from the transpiled
        /// PlotOutEnemiesForNextHour.
        /// </summary>
        public static int UpdateEnemyAmount(int initial)
        {
            Plugin.Info($"Enemy spawn multiplier: {initial} -> {(int)Math.Round(initial * ENEMY_SPAWN_MULTIPLIER)}");
            return (int) Math.Round(initial * ENEMY_SPAWN_MULTIPLIER);
        }
        
        /// <summary>
        /// Same rounding again, applied from the transpiled SpawnEnemiesOutside.
        /// </summary>
        public static int UpdateOutsideEnemyAmount(int initial)
        {
            Plugin.Info($"Outside nighttime enemy spawn multiplier: {initial} -> {(int)Math.Round(initial * ENEMY_SPAWN_MULTIPLIER)}");
            return (int) Math.Round(initial * ENEMY_SPAWN_MULTIPLIER);
        }
        
        /// <summary>
        /// The setting key is the enemy name lowercased with spaces turned into underscores, e.g.
        /// "Hoarding bug" gives spawn-probability-hoarding_bug before PluginConfigs.Name is
        /// applied. If a setting with that key already exists, the method returns without writing
        /// ENEMY_PROBABILITIES, so a type with no entry yet gets a factor of 1 in
        /// ModifyEnemySpawnProbability_Action.
        /// </summary>
        public static void AddConfigForSpawnProbability(EnemyType type)
        {
            //Generate var name from enemy name.
            string name = PluginConfigs.Name("spawn-probability-" + type.enemyName.ToLower().Replace(" ", "_"));
            
            //Do not create twice.
            if (Amrv.ConfigurableCompany.content.model.Configuration.Contains(name))
            {
                return;
            }
            
            // The new setting starts at 1.0, which leaves rarities at their original values until
            // a user changes it.
            ENEMY_PROBABILITIES[type] = LethalConfiguration.CreateConfig(name)
                                                           .SetTooltip("Changes how probable is the " + type.enemyName + " to spawn", "", "Remember that natural probabilities vary with the moon. Multiplying this value will affect all of them separately")
                                                           .SetName(type.enemyName ?? "")
                                                           .SetCategory(PluginConfigs.ENEMY_SPAWN_PROBABILITY_CATEGORY)
                                                           .SetExperimental(true)
                                                           .SetType(ConfigurationTypes.Float)
                                                           .SetValue(1.0f)
                                                           .Build();
        }

        /// <summary>
        /// Each CacheObject&lt;EnemyType&gt; reaches AddConfigForSpawnProbability through its
        /// implicit conversion to EnemyType; calling this again adds nothing for enemies whose
        /// settings already exist.
        /// </summary>
        public static void CreateConfigsForEnemyTypes()
        {
            foreach (var enemy in Caches.EnemyTypes.All)
            {
                AddConfigForSpawnProbability(enemy);
            }
        }

        public static void ModifySpawnProbabilities()
        {
            Caches.Levels.Modify(ModifyEnemySpawnProbability_Action);
        }

        /// <summary>
        /// Scales every enemy entry of every cached level from the rarity it had the first time it
        /// was seen here, so repeated runs do not compound. For example, an original of 33 with
        /// factor 0.5 gives (int)16.5 = 16, truncated rather than rounded. An enemy type with no
        /// setting gets factor 1, which puts its original rarity back.
        /// </summary>
        private static void ModifyEnemySpawnProbability_Action(CacheObject<SelectableLevel> cache)
        {
            Plugin.Debug("LEVEL: " + cache.Value.PlanetName);

            foreach (var enemyWithRarity in cache.Value.Enemies)
            {
                // Get the new rarity from configuration. If not present then use 1
                float newRarity = 1;
                if (ENEMY_PROBABILITIES.TryGetValue(enemyWithRarity.enemyType, out var config))
                {
                    newRarity = config.Get(1.0f); //Default: 1.0f
                }
                
                //Backup original enemy rarity
                if (!_originalEnemyRarities.ContainsKey(enemyWithRarity))
                {
                    _originalEnemyRarities[enemyWithRarity] = enemyWithRarity.rarity;
                }
                
                // Update rarity
                int after = (int)(_originalEnemyRarities[enemyWithRarity] * newRarity);
                Plugin.Debug($"-- Changed {enemyWithRarity.enemyType.enemyName} rarity {enemyWithRarity.rarity} to {after} [{_originalEnemyRarities[enemyWithRarity]},{newRarity}]");
                enemyWithRarity.rarity = after;
            }
        }
        
        #endregion


        #region HIDE_WEATHER

        /// <summary>
        /// Read by both weather-hiding methods; each returns without touching text while it is
        /// false.
        /// </summary>
        public static bool Enabled => HIDE_WEATHER;

        /// <summary>
        /// Keyed by each SpawnableEnemyWithRarity object. An entry is written once and never
        /// replaced, so it keeps the rarity from before the first scaling.
        /// </summary>
        private static readonly Dictionary<SpawnableEnemyWithRarity, float> _originalEnemyRarities = new Dictionary<SpawnableEnemyWithRarity, float>();
        
        /// <summary>
        /// If the description mentions Weather, every occurrence of the current weather's enum name
        /// in the text is replaced with (Unknown). Otherwise "Weather: (Unknown)" is appended
        /// directly, with no separator before it.
        /// </summary>
        public static void HideWeatherOnPlanetInfo(StartOfRound startOfRound)
        {
            if (!Enabled)
            {
                return;
            }
            
            string text = startOfRound.screenLevelDescription.text;
            if (text.Contains(WEATHER_KEYWORD))
            {
                text = text.Replace(startOfRound.currentLevel.currentWeather.ToString(), WEATHER_STRING_UNKNOWN);
            }
            else
            {
                text += "Weather: " + WEATHER_STRING_UNKNOWN;
            }
            startOfRound.screenLevelDescription.text = text;
        }

        /// <summary>
        /// Runs from the TextPostProcess prefix, so the original method receives the text with
        /// [planetTime] already swapped for (Unknown).
        /// </summary>
        public static void HideWeatherInTerminal(Terminal terminal, ref string screenText, ref TerminalNode node)
        {
            if (!Enabled) return;
            screenText = screenText.Replace(WEATHER_STRING_PLACEHOLDER, WEATHER_STRING_UNKNOWN);
        }
        
        #endregion

        /// <summary>
        /// Overwrites the game's multiplier outright with the setting rather than scaling it, so
        /// running it again cannot stack.
        /// </summary>
        public static void UpdateScrapAmount(RoundManager manager)
        {
            Plugin.Info($"------> Scrap amount changed {manager.scrapAmountMultiplier} -> {SCRAP_AMOUNT_MULTIPLIER}");
            manager.scrapAmountMultiplier = SCRAP_AMOUNT_MULTIPLIER;
        }

        /// <summary>
        /// The setting scales the fixed base 0.4 rather than the game's current value, e.g.
        /// SCRAP_PRICE_MULTIPLIER 2 gives 0.8, and 1 gives back 0.4.
        /// </summary>
        public static void UpdateScrapPrice(RoundManager manager)
        {
            Plugin.Info($"------> Scrap value changed {manager.scrapValueMultiplier} -> {SCRAP_MULTIPLIER_BASE * SCRAP_PRICE_MULTIPLIER}");
            manager.scrapValueMultiplier = SCRAP_MULTIPLIER_BASE * SCRAP_PRICE_MULTIPLIER;
        }

        /// <summary>
        /// Price comes from the item's current scrapValue, e.g. 80 with multiplier 1.5 gives 120.
        /// Items with scrapPersistedThroughRounds set are left alone. For a LungProp, the field and
        /// its child ScanNodeProperties are written directly. KeyItem and items whose
        /// itemProperties.name is RedLocustHive go through SetScrapValue. Any other item is not
        /// changed here.
        /// </summary>
        public static void UpdateStaticItemPrice(GrabbableObject item)
        {
            int price = (int) Math.Round(item.scrapValue * SCRAP_PRICE_MULTIPLIER);
            
            if (item.scrapPersistedThroughRounds)
            {
                return;
            }
            
            #region Different item fields
            // Lung Prop
            if (item is LungProp)
            {
                item.scrapValue = price;
                ScanNodeProperties scanNodeProperties = item.gameObject.GetComponentInChildren<ScanNodeProperties>();
                if (scanNodeProperties != null)
                {
                    scanNodeProperties.scrapValue = price;
                }
            }
            // Key
            else if (item is KeyItem)
            {
                item.SetScrapValue(price);
            }
            //Hive
            else if (item.itemProperties.name == "RedLocustHive")
            {
                item.SetScrapValue(price);
            }

            #endregion
        }

        public static void AdjustShipDoorHydraulicPower(HangarShipDoor shipDoor)
        {
            // Negative settings are clamped to 0.
            shipDoor.doorPowerDuration = DOOR_HYDRAULIC_TIME < 0 ? 0 : DOOR_HYDRAULIC_TIME;
        }

        /// <summary>
        /// Returns 128 when the limit is disabled and 12 otherwise, and writes the choice to the
        /// console.
        /// </summary>
        public static int SignalTranslatorServerLengthCheck()
        {
            int res = DISABLE_SIGNAL_TRANSLATOR_LIMIT ? SIGNAL_TRANSLATOR_SERVER_CHECK_LENGTH_PATCHED : SIGNAL_TRANSLATOR_SERVER_CHECK_LENGTH_NORMAL;
            Console.WriteLine($"SignalTranslatorServerLengthCheck = {res}");
            return res;
        }
        
        public static int SignalTranslatorClientLengthCheck()
        {
            int res = DISABLE_SIGNAL_TRANSLATOR_LIMIT ? SIGNAL_TRANSLATOR_CLIENT_CHECK_LENGTH_PATCHED : SIGNAL_TRANSLATOR_CLIENT_CHECK_LENGTH_NORMAL;
            Console.WriteLine($"SignalTranslatorClientLengthCheck = {res}");
            return res;
        }
        
        /// <summary>
        /// Uses the client pair, 126 or 10; TerminalPatch calls this in ParsePlayerSentence where a
        /// literal 10 was loaded.
        /// </summary>
        public static int SignalTranslatorTerminalFix()
        {
            int res = DISABLE_SIGNAL_TRANSLATOR_LIMIT ? SIGNAL_TRANSLATOR_CLIENT_CHECK_LENGTH_PATCHED : SIGNAL_TRANSLATOR_CLIENT_CHECK_LENGTH_NORMAL;
            Console.WriteLine($"SignalTranslatorTerminalFix = {res}");
            return res;
        }
    }
}
