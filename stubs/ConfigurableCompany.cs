// Stand-in for the configuration library: it keeps each configuration by ID with its type and value,
// and the values the user chose by ID, as its save file does. Its in-game menu is not stood in, so
// the name, tooltip, category and experimental flag given to the builder are taken and not shown.
using System;
using System.Collections.Generic;
using System.Globalization;
using Amrv.ConfigurableCompany.content.model;

namespace Amrv.ConfigurableCompany
{
    public static class LethalConfiguration
    {
        public static ConfigurationBuilder CreateConfig(string id) => new ConfigurationBuilder(id);
    }
}

namespace Amrv.ConfigurableCompany.content.model
{
    public enum ConfigurationTypes
    {
        Boolean,
        Integer,
        Float
    }

    public class ConfigurationBuilder
    {
        private readonly string _id;
        private ConfigurationTypes _type;
        private object _value;

        internal ConfigurationBuilder(string id)
        {
            _id = id;
        }

        public ConfigurationBuilder SetTooltip(params string[] tooltip) => this;

        public ConfigurationBuilder SetName(string name) => this;

        public ConfigurationBuilder SetCategory(string category) => this;

        public ConfigurationBuilder SetExperimental(bool experimental) => this;

        public ConfigurationBuilder SetType(ConfigurationTypes type)
        {
            _type = type;
            return this;
        }

        public ConfigurationBuilder SetValue(object value)
        {
            _value = value;
            return this;
        }

        public Configuration Build() => new Configuration(_id, _type, _value);
    }

    public class Configuration
    {
        private static readonly Dictionary<string, Configuration> Configurations = new Dictionary<string, Configuration>();
        private static readonly Dictionary<string, object> Chosen = new Dictionary<string, object>();

        public string ID { get; }
        public ConfigurationTypes Type { get; }
        public object Value { get; private set; }

        internal Configuration(string id, ConfigurationTypes type, object value)
        {
            ID = id;
            Type = type;
            Value = Chosen.TryGetValue(id, out object chosen) ? chosen : value;
            Configurations[id] = this;
        }

        public static bool Contains(string id) => Configurations.ContainsKey(id);

        /// <summary>
        /// What the user picks in the menu: it is saved by ID, so a configuration built later with
        /// that ID starts with it.
        /// </summary>
        public static void Choose(string id, object value)
        {
            Chosen[id] = value;
            if (Configurations.TryGetValue(id, out Configuration configuration))
            {
                configuration.Value = value;
            }
        }

        public T Get<T>(T failsafe)
        {
            try
            {
                return (T) Convert.ChangeType(Value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                return failsafe;
            }
        }
    }
}
