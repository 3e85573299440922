using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelonLoader;
using ModThatIsNotMod;
using StressLevelZero;
using StressLevelZero.AI;
using StressLevelZero.Data;
using StressLevelZero.Pool;
using StressLevelZero.Rig;
using SyringeRewrite;
using UnityEngine;

MelonHandler.LoadMod(Assembly.Load("SyringeRewrite"));
new GameObject("[RigManager]").AddComponent<PhysicsRig>().OnStart();

Console.WriteLine("Spawn menu:");
foreach (SpawnableObject item in SpawnMenu.items)
    Console.WriteLine($"  {item.title}: {item.prefab.transform.Find("Syring/Model/Syringe_Open_SM").GetComponent<MeshRenderer>().materials[2].color}");

AIBrain npc = Game.MakeNPC();
GameObject syringe = null;
foreach (string step in args)
{
    if (step == "kill")
        npc.puppetMaster.activeState = PuppetMasta.PuppetMaster.State.Dead;
    else if (step == "respawn")
        Game.Respawn(npc);
    else if (SpawnMenu.items.Any(item => item.title == step + " Syringe"))
    {
        syringe = GlobalPool.Spawn(step + " Syringe", npc.transform.position, Quaternion.identity);
        Game.Stab(syringe, npc);
        for (int frame = 0; frame < 150; frame++)
            Time.Frame(0.02f);
    }
    else
    {
        Console.WriteLine($"{step} matches no syringe");
        continue;
    }

    BehaviourBaseNav behaviour = npc.behaviour;
    Rigidbody body = npc._rigidbodies[0];
    ConfigurableJoint joint = npc.GetComponentsInChildren<ConfigurableJoint>()[0];
    IEnumerable<string> affected = npc.GetComponent<NPCAffectedBy>()?.affectedBy.Select(index => SpawnMenu.items[index].title);
    AudioSource sound = syringe?.transform.Find("Syring/SoundSource").GetComponent<AudioSource>();
    Console.WriteLine($"{step}: spawned {npc.gameObject.activeSelf}, puppet {npc.puppetMaster.activeState}/{npc.puppetMaster.activeMode}, " +
        $"roam {behaviour.roamSpeed}/{behaviour.roamAngSpeed}, agro {behaviour.agroedSpeed}/{behaviour.agroedAngSpeed}, " +
        $"vision {behaviour.sensors.visionFov}, hearing {behaviour.sensors.hearingSensitivity}, max hp {behaviour.health.maxHitPoints}/{behaviour.health.maxAppendageHp}, " +
        $"gravity {body.useGravity}, velocity {body.velocity}, joint {joint.xMotion}/{joint.linearLimit.m_Limit}, position {npc.transform.localPosition}, " +
        $"animation {(npc.puppetMaster.animationEnabled ? "on" : "off")}, effects [{string.Join(", ", affected ?? Enumerable.Empty<string>())}], " +
        $"sound {(sound != null && sound.isPlaying ? sound.clip.name : "none")}");
}
