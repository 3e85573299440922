/*
 * Shakes a living NPC for up to 30 seconds by moving it to a random nearby local position every
 * 0.05 seconds, starting after the sound plus one second. There is nothing to restore.
 */
using System.Collections;
using ModThatIsNotMod;
using ModThatIsNotMod.Nullables;
using StressLevelZero.AI;
using UnityEngine;

namespace SyringeRewrite.Effects
{
    internal class Jitter : BaseEffect
    {
        public override string Name => "Jitter";
        public override Color Color => new Color32(162, 18, 195, 255);

        public override bool CanRun(AIBrain brain) => brain.puppetMaster.isAlive;

        public override IEnumerator Run(AIBrain brain)
        {
            yield return new WaitForSeconds(SoundEffect.length + 1);
            float time = 0f;
            Vector3 originalPos = brain.transform.localPosition;
            WaitForSeconds wait = new WaitForSeconds(0.05f);
            while (!brain.puppetMaster.isDead)
            {
                if (brain.transform.position.y < -1000)
                {
                    NullableMethodExtensions.Despawn(brain.poolee, false, null);
                    break;
                }
                // Time grows by the fixed 0.05 per step, so the limit means 600 steps whatever the
                // real elapsed time.
                if (time >= 30)
                    break;
                time += 0.05f;
                // Each axis gets an offset between 0 and 1 from the starting position, and y never
                // goes below its start.
                Vector3 randomPos = new Vector3(originalPos.x + Random.value, Mathf.Clamp(originalPos.y + Random.value, originalPos.y, 1000), originalPos.z + Random.value);
                brain.transform.localPosition = randomPos;
                yield return wait;
            }
        }

        public override void RepairNPC(AIBrain brain) {}
    }
}
