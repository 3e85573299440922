// Stands in for ModThatIsNotMod, BONEWORKS' modding library: custom spawnables, the spawn menu, the game's SFX mixer and despawning.
using System.Collections.Generic;
using StressLevelZero.Data;
using StressLevelZero.Pool;
using UnityEngine;
using UnityEngine.Audio;

namespace ModThatIsNotMod
{
    public static class CustomItems
    {
        public static SpawnableObject CreateSpawnableObject(GameObject prefab, string title, CategoryFilters category, PoolMode mode, int poolAmount, bool option1, bool option2)
        {
            GlobalPool.prefabs[title] = prefab;
            return new SpawnableObject { prefab = prefab, title = title, category = category, mode = mode, poolAmount = poolAmount };
        }
    }

    public static class SpawnMenu
    {
        public static readonly List<SpawnableObject> items = new List<SpawnableObject>();

        public static void AddItem(SpawnableObject item) => items.Add(item);
    }

    public static class Audio
    {
        public static readonly AudioMixerGroup sfxMixer = new AudioMixerGroup { name = "SFX" };
    }
}

namespace ModThatIsNotMod.Nullables
{
    public static class NullableMethodExtensions
    {
        public static void Despawn(this Poolee poolee, bool playEffect, Color? effectColor) => poolee.gameObject.SetActive(false);
    }
}
