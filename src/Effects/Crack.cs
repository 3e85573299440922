/*
 * Sets the NPC's roaming and aggro move and turn speeds to 999999 after the sound plus one second,
 * saving the originals per brain so RepairNPC can put them back.
 */
using System.Collections;
using System.Collections.Generic;
using StressLevelZero.AI;
using UnityEngine;

namespace SyringeRewrite.Effects
{
    internal class Crack : BaseEffect
    {
        public override string Name => "Crack";
        public override Color Color => new Color32(65, 117, 141, 255);

        private Dictionary<AIBrain, SpeedInfo> originalSpeeds = new Dictionary<AIBrain, SpeedInfo>();

        public override IEnumerator Run(AIBrain brain)
        {
            yield return new WaitForSeconds(SoundEffect.length + 1);
            // Add throws for a brain that is already stored; SpawnStab's affectedBy check and
            // RepairNPC's removal keep one entry per affected NPC.
            originalSpeeds.Add(brain, new SpeedInfo
            {
                roamSpeed = brain.behaviour.roamSpeed,
                roamAngSpeed = brain.behaviour.roamAngSpeed,
                agroedSpeed = brain.behaviour.agroedSpeed,
                agroedAngSpeed = brain.behaviour.agroedAngSpeed,
            });
            brain.behaviour.roamSpeed = 999999;
            brain.behaviour.roamAngSpeed = 999999;
            brain.behaviour.agroedSpeed = 999999;
            brain.behaviour.agroedAngSpeed = 999999;
        }

        public override void RepairNPC(AIBrain brain)
        {
            // If the reset comes before the delay ends, the coroutine is stopped with nothing
            // saved, so this finds no entry and changes nothing.
            if (originalSpeeds.TryGetValue(brain, out SpeedInfo speedInfo))
            {
                brain.behaviour.roamSpeed = speedInfo.roamSpeed;
                brain.behaviour.roamAngSpeed = speedInfo.roamAngSpeed;
                brain.behaviour.agroedSpeed = speedInfo.agroedSpeed;
                brain.behaviour.agroedAngSpeed = speedInfo.agroedAngSpeed;
                originalSpeeds.Remove(brain);
            }
        }

        private struct SpeedInfo
        {
            public float roamSpeed;
            public float roamAngSpeed;
            public float agroedSpeed;
            public float agroedAngSpeed;
        }
    }
}
