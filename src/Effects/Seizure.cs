/*
 * Flips the NPC's animation on or off at random each frame for about 30 seconds of frame time or
 * until death, then turns it back on. RepairNPC also re-enables animation.
 */
using System.Collections;
using StressLevelZero.AI;
using UnityEngine;

namespace SyringeRewrite.Effects
{
    internal class Seizure : BaseEffect
    {
        public override string Name => "Seizure";
        public override Color Color => new Color32(71, 145, 72, 255);

        public override IEnumerator Run(AIBrain brain)
        {
            yield return new WaitForSeconds(SoundEffect.length + 1);
            float time = 0f;
            while (!brain.puppetMaster.isDead)
            {
                if (time >= 30f)
                {
                    brain.puppetMaster.SetAnimationEnabled(true);
                    break;
                }
                // Random.value above 0.5 enables animation, so each frame is roughly a coin toss.
                brain.puppetMaster.SetAnimationEnabled(Random.value > 0.5f);
                time += Time.deltaTime;
                yield return null;
            }
        }

        public override void RepairNPC(AIBrain brain)
        {
            brain.puppetMaster.SetAnimationEnabled(true);
        }
    }
}
