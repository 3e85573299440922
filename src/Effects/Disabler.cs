/*
 * Blinds and deafens the NPC for up to 60 seconds: after the sound plus one second it zeroes the
 * field of view and hearing sensitivity, then sends the NPC back to its pre-aggro state every
 * frame. The originals are saved per brain for RepairNPC.
 */
using System.Collections;
using System.Collections.Generic;
using StressLevelZero.AI;
using UnityEngine;

namespace SyringeRewrite.Effects
{
    internal class Disabler : BaseEffect
    {
        public override string Name => "Disabler";
        public override Color Color => new Color32(95, 74, 102, 255);

        public override IEnumerator Run(AIBrain brain)
        {
            yield return new WaitForSeconds(SoundEffect.length + 1);
            originalSensors.Add(brain, new SensorInfo
            {
                visionFov = brain.behaviour.sensors.visionFov,
                hearingSensitivity = brain.behaviour.sensors.hearingSensitivity,
            });
            brain.behaviour.sensors.visionFov = 0;
            brain.behaviour.sensors.hearingSensitivity = 0;
            float time = 0f;
            // Time adds up frame deltas, so the loop stops after about 60 seconds of game time or
            // on death; the sensors stay at zero afterwards until RepairNPC runs.
            while (!brain.puppetMaster.isDead)
            {
                if (time >= 60)
                    break;
                brain.behaviour.ReturnToPreAgro();
                time += Time.deltaTime;
                yield return null;
            }
        }

        public override void RepairNPC(AIBrain brain)
        {
            if (originalSensors.TryGetValue(brain, out SensorInfo sensorInfo))
            {
                brain.behaviour.sensors.visionFov = sensorInfo.visionFov;
                brain.behaviour.sensors.hearingSensitivity = sensorInfo.hearingSensitivity;
                originalSensors.Remove(brain);
            }
        }
        
        private Dictionary<AIBrain, SensorInfo> originalSensors = new Dictionary<AIBrain, SensorInfo>();
        
        private struct SensorInfo
        {
            public float visionFov;
            public float hearingSensitivity;
        }
    }
}
