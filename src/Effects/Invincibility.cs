/*
 * Multiplies the NPC's maximum hit points and appendage hit points by 1000 after the sound plus
 * one second; RepairNPC divides both by 1000, so 50 becomes 50000 and then 50 again.
 */
using System.Collections;
using StressLevelZero.AI;
using UnityEngine;

namespace SyringeRewrite.Effects
{
    internal class Invincibility : BaseEffect
    {
        public override string Name => "Invincibility";
        public override Color Color => new Color32(28, 203, 116, 255);
        
        public override IEnumerator Run(AIBrain brain)
        {
            yield return new WaitForSeconds(SoundEffect.length + 1);
            brain.behaviour.health.maxAppendageHp *= 1000;
            brain.behaviour.health.maxHitPoints *= 1000;
        }

        public override void RepairNPC(AIBrain brain)
        {
            brain.behaviour.health.maxAppendageHp /= 1000;
            brain.behaviour.health.maxHitPoints /= 1000;
        }
    }
}
