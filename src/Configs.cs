using System.Collections.Generic;
using Amrv.ConfigurableCompany.content.model;

namespace Lethal_Company_Variables
{
    /// <summary>
    /// The values that model.Configuration applies, read from their settings each time, so that a
    /// changed setting applies at the next Awake. Where a value does not convert, the game's own is
    /// used.
    /// </summary>
    public static class Configs
    {
        public static int DEADLINE_DAYS => PluginConfigs.DEADLINE_DAYS.Get(3);
        public static int STARTING_MONEY => PluginConfigs.STARTING_MONEY.Get(60);
        public static float DEATH_PENALTY => PluginConfigs.DEATH_PENALTY.Get(0.2f);
        public static bool DISABLE_SHIP_ITEM_LIMIT => PluginConfigs.DISABLE_SHIP_ITEM_LIMIT.Get(false);
        public static float ENEMY_POWER_MULTIPLIER => PluginConfigs.ENEMY_POWER_MULTIPLIER.Get(1f);
        public static float ENEMY_CAP_MULTIPLIER => PluginConfigs.ENEMY_CAP_MULTIPLIER.Get(1f);
        public static float ENEMY_SPAWN_MULTIPLIER => PluginConfigs.ENEMY_SPAWN_MULTIPLIER.Get(1f);
        public static bool HIDE_WEATHER => PluginConfigs.HIDE_WEATHER.Get(false);
        public static float SCRAP_AMOUNT_MULTIPLIER => PluginConfigs.SCRAP_AMOUNT_MULTIPLIER.Get(1f);
        public static float SCRAP_PRICE_MULTIPLIER => PluginConfigs.SCRAP_PRICE_MULTIPLIER.Get(1f);
        public static float DOOR_HYDRAULIC_TIME => PluginConfigs.DOOR_HYDRAULIC_TIME.Get(30f);
        public static bool DISABLE_SIGNAL_TRANSLATOR_LIMIT => PluginConfigs.DISABLE_SIGNAL_TRANSLATOR_LIMIT.Get(false);

        /// <summary>
        /// One spawn-probability setting per enemy type, added by
        /// model.Configuration.AddConfigForSpawnProbability.
        /// </summary>
        public static readonly Dictionary<EnemyType, Configuration> ENEMY_PROBABILITIES = new Dictionary<EnemyType, Configuration>();
    }
}
