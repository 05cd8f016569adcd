/*
 * Two process-wide caches, one for levels and one for enemy types, shared by the patches and
 * Configuration.
 */
namespace Lethal_Company_Variables.cache
{
    public sealed class Caches
    {
        public static readonly ScriptableCache<SelectableLevel> Levels = new ScriptableCache<SelectableLevel>();
        public static readonly ScriptableCache<EnemyType> EnemyTypes = new ScriptableCache<EnemyType>();
    }
}
