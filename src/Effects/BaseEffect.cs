/*
 * Defines the contract each syringe effect fills: a delayed Run coroutine, a RepairNPC undo, and a
 * display name and color. Core keeps one shared instance per effect type, so per-NPC state such as
 * RanCoroutines is keyed by AIBrain.
 */
using System.Collections;
using System.Collections.Generic;
using StressLevelZero.AI;
using UnityEngine;

namespace SyringeRewrite.Effects
{
    internal abstract class BaseEffect
    {
        public AudioClip SoundEffect;

        public abstract string Name { get; }
        public abstract Color Color { get; }

        public abstract IEnumerator Run(AIBrain brain);
        public abstract void RepairNPC(AIBrain brain);

        public virtual bool AddToAffectedByList => true;
        public virtual bool CanRun(AIBrain brain) => true;

        public void LoadAudio(AssetBundle ab)
        {
            // Falls back to Generic.ogg when no clip matches the effect name.
            SoundEffect = ab.LoadAsset("Assets/_Prefabs/Syringe/SoundEffects/" + Name + ".ogg")?.Cast<AudioClip>();
            if (SoundEffect == null)
                SoundEffect = ab.LoadAsset("Assets/_Prefabs/Syringe/SoundEffects/Generic.ogg").Cast<AudioClip>();
            SoundEffect.hideFlags = HideFlags.DontUnloadUnusedAsset;
        }

        public Dictionary<AIBrain, Coroutine> RanCoroutines = new Dictionary<AIBrain, Coroutine>();
    }
}
