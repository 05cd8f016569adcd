/*
 * Builds the plug-in's twelve settings through the configuration library's builder and keeps them
 * in static fields, which the Configs properties read at each use. Register must run first, as
 * Plugin.Awake does before patching: until then every field is null and reading any Configs value
 * throws a NullReferenceException. Each ID passes through Name, and each default is the same
 * value, of the same boxed type, that Configs gives Get as its fallback.
 */
using Amrv.ConfigurableCompany;
using Amrv.ConfigurableCompany.content.model;

namespace Lethal_Company_Variables
{
    /// <summary>
    /// The plug-in's settings in the configuration library, each defaulting to the game's own value.
    /// The per-enemy spawn probabilities are added by model.Configuration.
    /// </summary>
    public static class PluginConfigs
    {
        public const string GENERAL_CATEGORY = "Lethal Company Variables";
        public const string ENEMY_SPAWN_PROBABILITY_CATEGORY = "Enemy spawn probability";

        public static Configuration DEADLINE_DAYS;
        public static Configuration STARTING_MONEY;
        public static Configuration DEATH_PENALTY;
        public static Configuration DISABLE_SHIP_ITEM_LIMIT;
        public static Configuration ENEMY_POWER_MULTIPLIER;
        public static Configuration ENEMY_CAP_MULTIPLIER;
        public static Configuration ENEMY_SPAWN_MULTIPLIER;
        public static Configuration HIDE_WEATHER;
        public static Configuration SCRAP_AMOUNT_MULTIPLIER;
        public static Configuration SCRAP_PRICE_MULTIPLIER;
        public static Configuration DOOR_HYDRAULIC_TIME;
        public static Configuration DISABLE_SIGNAL_TRANSLATOR_LIMIT;

        /// <summary>
        /// Prefixes a setting's ID with the plug-in's, so that it stays apart from other plug-ins'.
        /// </summary>
        public static string Name(string id)
        {
            // For example deadline-days becomes lcv_deadline-days, the ID given on the command
            // line to choose it.
            return "lcv_" + id;
        }

        public static void Register()
        {
            // Integer settings take a boxed int and Float settings a boxed float such as 0.2f, so
            // a value left at its default converts in Get to the type Configs asks for.
            DEADLINE_DAYS = Create("deadline-days", "Deadline days", ConfigurationTypes.Integer, 3, "Days until the quota is due");
            STARTING_MONEY = Create("starting-money", "Starting credits", ConfigurationTypes.Integer, 60, "Credits the crew starts with");
            DEATH_PENALTY = Create("death-penalty", "Death penalty", ConfigurationTypes.Float, 0.2f, "Share of the credits lost for each dead player whose body is not recovered");
            DISABLE_SHIP_ITEM_LIMIT = Create("disable-ship-item-limit", "Disable ship item limit", ConfigurationTypes.Boolean, false, "Lets the ship hold any number of items");
            ENEMY_POWER_MULTIPLIER = Create("enemy-power-multiplier", "Enemy power multiplier", ConfigurationTypes.Float, 1f, "Multiplies the enemy power limits of every moon");
            ENEMY_CAP_MULTIPLIER = Create("enemy-cap-multiplier", "Enemy cap multiplier", ConfigurationTypes.Float, 1f, "Multiplies how many of each enemy can be alive at once");
            ENEMY_SPAWN_MULTIPLIER = Create("enemy-spawn-multiplier", "Enemy spawn multiplier", ConfigurationTypes.Float, 1f, "Multiplies how many enemies spawn");
            HIDE_WEATHER = Create("hide-weather", "Hide weather", ConfigurationTypes.Boolean, false, "Hides the weather on the map screen and in the terminal");
            SCRAP_AMOUNT_MULTIPLIER = Create("scrap-amount-multiplier", "Scrap amount multiplier", ConfigurationTypes.Float, 1f, "Multiplies how much scrap spawns");
            SCRAP_PRICE_MULTIPLIER = Create("scrap-price-multiplier", "Scrap price multiplier", ConfigurationTypes.Float, 1f, "Multiplies the value of scrap, the apparatus, keys and hives");
            DOOR_HYDRAULIC_TIME = Create("door-hydraulic-time", "Door hydraulic time", ConfigurationTypes.Float, 30f, "Seconds the ship door can stay closed");
            DISABLE_SIGNAL_TRANSLATOR_LIMIT = Create("disable-signal-translator-limit", "Disable signal translator limit", ConfigurationTypes.Boolean, false, "Lets the signal translator send longer messages");
        }

        /// <summary>
        /// The name, tooltip and category only describe the setting in the library's menu; the
        /// value Get later reads starts as the given default unless a value was already chosen for
        /// the same ID.
        /// </summary>
        private static Configuration Create(string id, string name, ConfigurationTypes type, object value, string tooltip)
        {
            return LethalConfiguration.CreateConfig(Name(id))
                                      .SetTooltip(tooltip)
                                      .SetName(name)
                                      .SetCategory(GENERAL_CATEGORY)
                                      .SetType(type)
                                      .SetValue(value)
                                      .Build();
        }
    }
}
