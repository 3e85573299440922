using System.Linq;
using System.Text;
using HarmonyLib;
using MelonLoader;
using ModThatIsNotMod;
using PuppetMasta;
using StressLevelZero;
using StressLevelZero.AI;
using StressLevelZero.Combat.StabSlash;
using StressLevelZero.Data;
using StressLevelZero.Pool;
using StressLevelZero.Rig;
using SyringeRewrite;
using SyringeRewrite.Effects;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class ModFixture
    {
        public ModFixture()
        {
            MelonHandler.LoadMod(typeof(Core).Assembly);
            new GameObject("[RigManager]").AddComponent<PhysicsRig>().OnStart();
        }
    }

    public class SyringeTests : IClassFixture<ModFixture>
    {
        private static AudioSource Stab(string effect, AIBrain npc, string name = " Syringe")
        {
            GameObject syringe = GlobalPool.Spawn(effect + " Syringe", npc.transform.position, Quaternion.identity);
            syringe.name = effect + name;
            Game.Stab(syringe, npc);
            return syringe.transform.Find("Syring/SoundSource").GetComponent<AudioSource>();
        }

        private static void Wait(float seconds = 2.1f)
        {
            for (float time = 0; time < seconds; time += 0.02f)
                Time.Frame(0.02f);
        }

        private static AIBrain Inject(string effect)
        {
            AIBrain npc = Game.MakeNPC();
            Stab(effect, npc);
            Wait();
            return npc;
        }

        [Fact]
        public void LoadPatchesTheGameAndRegistersNPCAffectedBy()
        {
            Assert.Equal("SpawnStab", Harmony.GetPatchInfo(typeof(StabPoint).GetMethod("SpawnStab")).Postfixes.Single().PatchMethod.Name);
            Assert.Equal("HandlePoolInit", Harmony.GetPatchInfo(typeof(PhysicsRig).GetMethod("OnStart")).Postfixes.Single().PatchMethod.Name);
            Assert.Equal("HandleAISpawn", Harmony.GetPatchInfo(typeof(AIBrain).GetMethod("OnEnable")).Prefixes.Single().PatchMethod.Name);
            Assert.NotNull(new GameObject("NPC").AddComponent<NPCAffectedBy>());
        }

        [Fact]
        public void OnlyTheFirstRigStartBuildsOneSyringePerEffect()
        {
            new GameObject("[RigManager]").AddComponent<PhysicsRig>().OnStart();
            Assert.Equal(11, SpawnMenu.items.Count);
            foreach (SpawnableObject item in SpawnMenu.items)
            {
                Material material = item.prefab.transform.Find("Syring/Model/Syringe_Open_SM").GetComponent<MeshRenderer>().materials[2];
                Assert.Equal(material.color, material.GetColor("_EmissionColor"));
                Assert.Equal(SpawnMenu.items.IndexOf(item), item.prefab.GetComponent<SimpleTimeDestroy>().destroy_t);
                Assert.Null(item.prefab.GetComponent<Poolee>());
                Assert.Equal((item.prefab.name, CategoryFilters.GADGETS, PoolMode.REUSEOLDEST, 5), (item.title, item.category, item.mode, item.poolAmount));
            }
            Assert.Equal(("Crack Syringe", (Color)new Color32(65, 117, 141, 255)), (SpawnMenu.items[1].title, SpawnMenu.items[1].prefab.GetComponentsInChildren<MeshRenderer>()[0].materials[2].color));
        }

        [Fact]
        public void LoadAudioTakesTheEffectsOwnSoundElseGeneric()
        {
            AssetBundle bundle = AssetBundle.LoadFromMemory(Encoding.UTF8.GetBytes("clip Assets/_Prefabs/Syringe/SoundEffects/Crack.ogg 2\nclip Assets/_Prefabs/Syringe/SoundEffects/Generic.ogg 1"));
            BaseEffect crack = new Crack(), freeze = new Freeze();
            crack.LoadAudio(bundle);
            freeze.LoadAudio(bundle);
            Assert.Equal(("Crack", "Generic"), (crack.SoundEffect.name, freeze.SoundEffect.name));
        }

        [Fact]
        public void StabPlaysTheSoundAndListsTheEffectUnlessTheNameLacksSyringe()
        {
            AIBrain npc = Game.MakeNPC();
            AudioSource sound = Stab("Crack", npc);
            Assert.Equal((true, "Generic", Audio.sfxMixer), (sound.isPlaying, sound.clip.name, sound.outputAudioMixerGroup));
            Assert.Equal(new[] { 1 }, npc.GetComponent<NPCAffectedBy>().affectedBy);

            AIBrain other = Game.MakeNPC();
            Assert.False(Stab("Crack", other, " Needle").isPlaying);
            Assert.Null(other.GetComponent<NPCAffectedBy>());
        }

        [Fact]
        public void RespawnStopsAndRepairsEveryEffectAndEmptiesTheList()
        {
            AIBrain npc = Inject("Crack");
            Stab("Disabler", npc);
            Game.Respawn(npc);
            Wait();
            Assert.Empty(npc.GetComponent<NPCAffectedBy>().affectedBy);
            Assert.Equal((1.5f, 120f), (npc.behaviour.roamSpeed, npc.behaviour.sensors.visionFov));
        }

        [Fact]
        public void BoneBreakerLoosensEveryJointUntilRespawn()
        {
            AIBrain npc = Inject("BoneBreaker");
            ConfigurableJoint joint = npc.GetComponentsInChildren<ConfigurableJoint>()[0];
            Assert.Equal((1f, ConfigurableJointMotion.Limited, ConfigurableJointMotion.Limited, ConfigurableJointMotion.Limited), (joint.linearLimit.m_Limit, joint.xMotion, joint.yMotion, joint.zMotion));
            Assert.Equal((ConfigurableJointMotion.Free, ConfigurableJointMotion.Free, ConfigurableJointMotion.Free), (joint.angularXMotion, joint.angularYMotion, joint.angularZMotion));
            Game.Respawn(npc);
            Assert.Equal((0f, ConfigurableJointMotion.Locked, ConfigurableJointMotion.Locked), (joint.linearLimit.m_Limit, joint.xMotion, joint.angularZMotion));
        }

        [Fact]
        public void CrackSpeedsTheNPCUpUntilRespawn()
        {
            BehaviourBaseNav behaviour = Inject("Crack").behaviour;
            Assert.Equal((999999f, 999999f, 999999f, 999999f), (behaviour.roamSpeed, behaviour.roamAngSpeed, behaviour.agroedSpeed, behaviour.agroedAngSpeed));
            Game.Respawn(behaviour.GetComponent<AIBrain>());
            Assert.Equal((1.5f, 90f, 3f, 180f), (behaviour.roamSpeed, behaviour.roamAngSpeed, behaviour.agroedSpeed, behaviour.agroedAngSpeed));
        }

        [Fact]
        public void DisablerBlindsAndCalmsTheNPCUntilRespawn()
        {
            AIBrain npc = Inject("Disabler");
            Assert.Equal((0f, 0f), (npc.behaviour.sensors.visionFov, npc.behaviour.sensors.hearingSensitivity));
            npc.behaviour.agroed = true;
            Wait(0.02f);
            Assert.False(npc.behaviour.agroed);
            Game.Respawn(npc);
            npc.behaviour.agroed = true;
            Wait(0.02f);
            Assert.Equal((true, 120f, 1f), (npc.behaviour.agroed, npc.behaviour.sensors.visionFov, npc.behaviour.sensors.hearingSensitivity));
        }

        [Fact]
        public void FireworkLaunchesThenDespawnsIntoConfetti()
        {
            AIBrain npc = Game.MakeNPC();
            npc.transform.localPosition = new Vector3(3, 0, 4);
            Stab("Firework", npc);
            Wait(0.52f);
            Assert.Equal((true, new Vector3(0, npc._rigidbodies[0].mass, 0)), (npc.gameObject.activeSelf, npc._rigidbodies[1].velocity));
            Wait(0.76f);
            Assert.False(npc.gameObject.activeSelf);
            Assert.Equal(("Confetti Poof Ball", new Vector3(3, 0, 4)), (GlobalPool.spawned.Last().name, GlobalPool.spawned.Last().transform.position));
        }

        [Fact]
        public void FreezeFreezesOnlyALivingNPCUntilRespawn()
        {
            AIBrain npc = Inject("Freeze");
            Assert.Equal((PuppetMaster.Mode.Disabled, PuppetMaster.State.Frozen), (npc.puppetMaster.activeMode, npc.puppetMaster.activeState));
            Game.Respawn(npc);
            Assert.Equal((PuppetMaster.Mode.Active, PuppetMaster.State.Alive), (npc.puppetMaster.activeMode, npc.puppetMaster.activeState));

            npc = Game.MakeNPC();
            npc.puppetMaster.activeState = PuppetMaster.State.Dead;
            Stab("Freeze", npc);
            Wait();
            Assert.Equal((PuppetMaster.State.Dead, null), (npc.puppetMaster.activeState, npc.GetComponent<NPCAffectedBy>()));
        }

        [Fact]
        public void InvincibilityAppliesOnceUntilRespawn()
        {
            AIBrain npc = Game.MakeNPC();
            Stab("Invincibility", npc);
            Assert.False(Stab("Invincibility", npc).isPlaying);
            Wait();
            Assert.Equal((100000f, 50000f), (npc.behaviour.health.maxHitPoints, npc.behaviour.health.maxAppendageHp));
            Game.Respawn(npc);
            Game.Respawn(npc);
            Assert.Equal((100f, 50f), (npc.behaviour.health.maxHitPoints, npc.behaviour.health.maxAppendageHp));
        }

        [Fact]
        public void JitterMovesTheNPCUpwardsOrDespawnsItBelowTheWorld()
        {
            AIBrain npc = Inject("Jitter");
            Vector3 first = npc.transform.localPosition;
            Wait(0.1f);
            Vector3 next = npc.transform.localPosition;
            Assert.NotEqual(first, next);
            Assert.All(new[] { next.x, next.y, next.z }, axis => Assert.InRange(axis, 0f, 1f));

            npc = Game.MakeNPC();
            npc.transform.localPosition = new Vector3(0, -2000, 0);
            Stab("Jitter", npc);
            Wait();
            Assert.False(npc.gameObject.activeSelf);

            npc = Inject("Jitter");
            Wait(37);
            Vector3 last = npc.transform.localPosition;
            Wait(0.1f);
            Assert.Equal(last, npc.transform.localPosition);
        }

        [Fact]
        public void RevivalResurrectsADeadNPC()
        {
            AIBrain npc = Game.MakeNPC();
            npc.puppetMaster.activeState = PuppetMaster.State.Dead;
            Stab("Revival", npc);
            Wait();
            Assert.True(npc.puppetMaster.isAlive);
        }

        [Fact]
        public void SeizureSwitchesAnimationAtRandomThenTurnsItBackOn()
        {
            AIBrain npc = Inject("Seizure");
            bool[] seen = Enumerable.Range(0, 40).Select(frame => { Wait(0.02f); return npc.puppetMaster.animationEnabled; }).ToArray();
            Assert.Equal(new[] { false, true }, seen.Distinct().OrderBy(on => on));
            npc.puppetMaster.animationEnabled = false;
            Game.Respawn(npc);
            Assert.True(npc.puppetMaster.animationEnabled);

            AIBrain[] npcs = Enumerable.Range(0, 10).Select(index => Game.MakeNPC()).ToArray();
            foreach (AIBrain each in npcs)
                Stab("Seizure", each);
            Wait(33);
            Assert.All(npcs, each => Assert.True(each.puppetMaster.animationEnabled));
        }

        [Fact]
        public void VaccineResetsOnlyAnAffectedNPCAndIsNotListed()
        {
            AIBrain npc = Inject("Crack");
            Stab("Vaccine", npc);
            Assert.Equal(new[] { 1 }, npc.GetComponent<NPCAffectedBy>().affectedBy);
            Wait(0.52f);
            Assert.Equal((0, 1.5f), (npc.GetComponent<NPCAffectedBy>().affectedBy.Count, npc.behaviour.roamSpeed));

            npc = Game.MakeNPC();
            Assert.False(Stab("Vaccine", npc).isPlaying);
            Assert.Null(npc.GetComponent<NPCAffectedBy>());
        }

        [Fact]
        public void ZeroGravityTurnsGravityOffUntilRespawn()
        {
            AIBrain npc = Inject("ZeroGravity");
            Assert.All(npc._rigidbodies, body => Assert.False(body.useGravity));
            Game.Respawn(npc);
            Assert.All(npc._rigidbodies, body => Assert.True(body.useGravity));
        }
    }
}
