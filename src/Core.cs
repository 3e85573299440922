/*
 * Turns syringe props into effect carriers. On the first PhysicsRig start it loads an embedded
 * asset bundle, creates one instance of every direct BaseEffect subclass and registers a tinted
 * syringe per effect in the spawn menu, writing the effect's list index into the clone's
 * SimpleTimeDestroy.destroy_t. When a stab from an object named with "Syringe" hits an AIBrain,
 * that index picks the effect, which starts as a coroutine and adds an undo listener to the NPC's
 * NPCAffectedBy. Re-enabling an AIBrain fires and clears those listeners, which undoes the
 * effects.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HarmonyLib;
using MelonLoader;
using ModThatIsNotMod;
using StressLevelZero.AI;
using StressLevelZero.Combat.StabSlash;
using StressLevelZero.Data;
using StressLevelZero.Rig;
using StressLevelZero.Pool;
using SyringeRewrite.Effects;
using UnityEngine;
using UnhollowerRuntimeLib;
using UnhollowerBaseLib;
using UnityEngine.Events;
using Action = System.Action;
using HideFlags = UnityEngine.HideFlags;
using Random = UnityEngine.Random;

namespace SyringeRewrite
{
    public class Core : MelonMod
    {
        /// <summary>
        /// Lets the static Harmony patch methods reach this instance's poolsReady flag and logger.
        /// </summary>
        private static Core coreInst;

        /// <summary>
        /// A syringe's effect id is its position in this list, so the order set in InitializePools
        /// must not change once syringes exist.
        /// </summary>
        static List<BaseEffect> AvailableEffects;

        /// <summary>
        /// PhysicsRig.OnStart can fire more than once; this flag limits the bundle load and
        /// spawnable registration to the first call.
        /// </summary>
        private bool poolsReady = false;

        public override void OnApplicationStart()
        {
            coreInst = this;
            // Must come before any AddComponent<NPCAffectedBy>, which SpawnStab performs.
            ClassInjector.RegisterTypeInIl2Cpp<NPCAffectedBy>();
            HarmonyInstance.Patch(typeof(StabPoint).GetMethod("SpawnStab"), null, typeof(Core).GetMethod("SpawnStab").ToNewHarmonyMethod());
            HarmonyInstance.Patch(typeof(PhysicsRig).GetMethod("OnStart"), null, typeof(Core).GetMethod("HandlePoolInit").ToNewHarmonyMethod());
            // Passed as the prefix, so it runs before AIBrain.OnEnable; the two calls above pass
            // theirs as postfixes.
            HarmonyInstance.Patch(typeof(AIBrain).GetMethod("OnEnable"), typeof(Core).GetMethod("HandleAISpawn").ToNewHarmonyMethod());
        }

        public static void HandlePoolInit()
        {
            if (!coreInst.poolsReady) {
                coreInst.InitializePools();
                coreInst.poolsReady = true;
            }
        }

        /// <summary>
        /// Listeners are invoked before they are removed, so each registered undo runs once and a
        /// later reset starts from an empty event. Vaccine also calls this directly.
        /// </summary>
        public static void HandleAISpawn(AIBrain __instance)
        {
            AIBrain brain = __instance;
            if (brain != null)
            {
                NPCAffectedBy component = brain.GetComponent<NPCAffectedBy>();
                if (component != null)
                {
                    component.OnResetNPC.Invoke();
                    component.OnResetNPC.RemoveAllListeners();
                }
            }
        }

        public static void SpawnStab(StabPoint __instance, Transform tran)
        {
            // Spawnables from InitializePools are named after their effect plus " Syringe", which
            // this check relies on.
            if (!tran.name.Contains("Syringe"))
                return;

            foreach (StabPoint.StabJoint stabJoint in __instance.stabJoints)
            {
                // A null joint or collider ends the whole scan rather than skipping just that
                // joint.
                if (stabJoint == null || stabJoint.collider == null)
                    return;
                AIBrain brain = stabJoint.collider.gameObject.GetComponentInParent<AIBrain>();
                if (brain != null)
                {
                    // The float is truncated to a list index: the third effect's syringe carries
                    // 2.0, which gives index 2.
                    int effectIndex = (int) tran.GetComponent<SimpleTimeDestroy>().destroy_t;
                    BaseEffect effect = AvailableEffects[effectIndex];
                    if (effect != null && effect.CanRun(brain))
                    {
                        NPCAffectedBy npcAffectedBy = brain.GetComponent<NPCAffectedBy>();
                        if (npcAffectedBy == null)
                            npcAffectedBy = brain.gameObject.AddComponent<NPCAffectedBy>();

                        // An effect still listed for this NPC is not applied again; effects whose
                        // AddToAffectedByList is false never get listed and can be injected
                        // repeatedly.
                        if (!npcAffectedBy.affectedBy.Contains(effectIndex))
                        {
                            AudioSource audioSource = tran.Find("Syring/SoundSource").GetComponent<AudioSource>();
                            audioSource.outputAudioMixerGroup = Audio.sfxMixer;
                            audioSource.clip = effect.SoundEffect;
                            audioSource.Play();
                            Coroutine runningCoroutine = (Coroutine) MelonCoroutines.Start(effect.Run(brain));
                            // Dictionary.Add throws if this effect already holds a coroutine for
                            // the same brain; entries are removed only by the reset listener
                            // below.
                            effect.RanCoroutines.Add(brain, runningCoroutine);
                            if (effect.AddToAffectedByList)
                                npcAffectedBy.affectedBy.Add(effectIndex);
                            // The closure captures this brain, effect and index, so a reset clears
                            // the index, stops the coroutine if it is still tracked and asks the
                            // effect to undo its changes.
                            npcAffectedBy.OnResetNPC.AddListener((Action) (() =>
                            {
                                npcAffectedBy.affectedBy.Remove(effectIndex);
                                if (effect.RanCoroutines.TryGetValue(brain, out Coroutine coroutine))
                                {
                                    MelonCoroutines.Stop(coroutine);
                                    effect.RanCoroutines.Remove(brain);
                                }
                                effect.RepairNPC(brain);
                            }));
                        }
                    }
                }
            }
        }

        public void InitializePools()
        {
            LoggerInstance.Msg("Initing pools...");
            
            MemoryStream memoryStream;
            using (Stream stream = Assembly.GetManifestResourceStream("SyringeRewrite.syringes"))
            {
                memoryStream = new MemoryStream((int) stream.Length);
                stream.CopyTo(memoryStream);
            }
            
            AssetBundle assetBundle = AssetBundle.LoadFromMemory(memoryStream.ToArray());
            // Keeps the bundle from being unloaded as unused; the prefab and audio clips get the
            // same flag.
            assetBundle.hideFlags = HideFlags.DontUnloadUnusedAsset;
            LoggerInstance.Msg("Loaded AssetBundle");
            
            // Creates one instance of each type whose direct base is BaseEffect through its
            // parameterless constructor; deeper subclasses are not picked up.
            AvailableEffects = Assembly.GetTypes().Where(t => t.BaseType == typeof(BaseEffect)).Select(t => (BaseEffect) System.Activator.CreateInstance(t)).ToList();
            
            LoggerInstance.Msg("Created effect instances");

            GameObject baseSyringePrefab = assetBundle.LoadAsset("Assets/_Prefabs/Syringe/NewBaseSyringe.prefab").Cast<GameObject>();
            baseSyringePrefab.hideFlags = HideFlags.DontUnloadUnusedAsset;
            LoggerInstance.Msg("Loaded base syringe prefab");
            
            foreach (BaseEffect effect in AvailableEffects)
            {
                // Must happen before any stab, since every effect's Run waits on
                // SoundEffect.length.
                effect.LoadAudio(assetBundle);
                
                GameObject syringeInst = Object.Instantiate(baseSyringePrefab);
                syringeInst.SetActive(false);
                syringeInst.name = effect.Name + " Syringe";
                Poolee poolee = syringeInst.GetComponent<Poolee>();
                if (poolee != null) Object.Destroy(poolee);

                Transform storageTransform = syringeInst.transform.Find("Syring");
                MeshRenderer meshRenderer = storageTransform.Find("Model/Syringe_Open_SM").GetComponent<MeshRenderer>();
                // Both the base color and the emission color of the third material take the
                // effect's color.
                Material mat = meshRenderer.materials[2];
                mat.color = effect.Color;
                mat.SetColor("_EmissionColor", effect.Color);

                SimpleTimeDestroy simpleTimeDestroy = syringeInst.GetComponent<SimpleTimeDestroy>();
                simpleTimeDestroy.destroy_t = AvailableEffects.IndexOf(effect);

                SpawnableObject spawnableObject = CustomItems.CreateSpawnableObject(syringeInst, syringeInst.name, CategoryFilters.GADGETS, PoolMode.REUSEOLDEST, 5, false, true);
                SpawnMenu.AddItem(spawnableObject);

                LoggerInstance.Msg("Initied " + effect.Name);
            }
            
            LoggerInstance.Msg("Done!");
        }
    }
}
