// Stands in for BONEWORKS' own assemblies (StressLevelZero, PuppetMasta): the NPC, stab, rig and pool parts that the mod touches, and the game's NPC, stab and respawn for the host.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using PuppetMasta;
using StressLevelZero.AI;
using StressLevelZero.Combat.StabSlash;
using StressLevelZero.Data;
using StressLevelZero.Pool;
using UnityEngine;

namespace PuppetMasta
{
    public class PuppetMaster : MonoBehaviour
    {
        public enum Mode { Active, Disabled }

        public enum State { Alive, Dead, Frozen }

        public Mode activeMode;
        public State activeState;
        public bool animationEnabled = true;

        public bool isAlive => activeState == State.Alive;
        public bool isDead => activeState == State.Dead;

        public void Resurrect() => activeState = State.Alive;

        public void SetAnimationEnabled(bool enabled) => animationEnabled = enabled;
    }
}

namespace StressLevelZero.AI
{
    public class AIBrain : MonoBehaviour
    {
        public BehaviourBaseNav behaviour;
        public PuppetMaster puppetMaster;
        public Rigidbody[] _rigidbodies;
        public Poolee poolee;

        public void SetVelocity(Vector3 velocity)
        {
            foreach (Rigidbody rigidbody in _rigidbodies)
                rigidbody.velocity = velocity;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnEnable() {}
    }

    public class BehaviourBaseNav : MonoBehaviour
    {
        public class Sensors
        {
            public float visionFov = 120, hearingSensitivity = 1;
        }

        public class Health
        {
            public float maxHitPoints = 100, maxAppendageHp = 50;
        }

        public float roamSpeed = 1.5f, roamAngSpeed = 90, agroedSpeed = 3, agroedAngSpeed = 180;
        public Sensors sensors = new Sensors();
        public Health health = new Health();
        public bool agroed;

        public void ReturnToPreAgro() => agroed = false;
    }
}

namespace StressLevelZero.Combat.StabSlash
{
    public class StabPoint : MonoBehaviour
    {
        public class StabJoint
        {
            public Collider collider;
        }

        public List<StabJoint> stabJoints = new List<StabJoint>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SpawnStab(Transform tran) {}
    }
}

namespace StressLevelZero.Rig
{
    public class PhysicsRig : MonoBehaviour
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnStart() {}
    }
}

namespace StressLevelZero.Pool
{
    public enum PoolMode { REUSEOLDEST }

    public class Poolee : MonoBehaviour {}

    public class SimpleTimeDestroy : MonoBehaviour
    {
        public float destroy_t;
    }

    public static class GlobalPool
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject> { ["Confetti Poof Ball"] = new GameObject("Confetti Poof Ball") };
        public static readonly List<GameObject> spawned = new List<GameObject>();

        public static GameObject Spawn(string title, Vector3 position, Quaternion rotation)
        {
            GameObject spawn = Object.Instantiate(prefabs[title]);
            spawn.transform.localPosition = position;
            spawn.SetActive(true);
            spawned.Add(spawn);
            return spawn;
        }
    }
}

namespace StressLevelZero.Data
{
    public enum CategoryFilters { GADGETS }

    public class SpawnableObject
    {
        public GameObject prefab;
        public string title;
        public CategoryFilters category;
        public PoolMode mode;
        public int poolAmount;
    }
}

namespace StressLevelZero
{
    public static class Game
    {
        public static AIBrain MakeNPC()
        {
            GameObject npc = new GameObject("Ford");
            GameObject limb = new GameObject("Limb");
            limb.transform.parent = npc.transform;
            limb.AddComponent<Collider>();
            limb.AddComponent<ConfigurableJoint>();
            AIBrain brain = npc.AddComponent<AIBrain>();
            brain.behaviour = npc.AddComponent<BehaviourBaseNav>();
            brain.puppetMaster = npc.AddComponent<PuppetMaster>();
            brain.poolee = npc.AddComponent<Poolee>();
            brain._rigidbodies = new[] { npc.AddComponent<Rigidbody>(), limb.AddComponent<Rigidbody>() };
            return brain;
        }

        public static void Stab(GameObject syringe, AIBrain npc)
        {
            StabPoint stabPoint = syringe.AddComponent<StabPoint>();
            stabPoint.stabJoints.Add(new StabPoint.StabJoint { collider = npc.GetComponentsInChildren<Collider>()[0] });
            stabPoint.SpawnStab(syringe.transform);
        }

        public static void Respawn(AIBrain npc)
        {
            npc.gameObject.SetActive(false);
            npc.gameObject.SetActive(true);
        }
    }
}
