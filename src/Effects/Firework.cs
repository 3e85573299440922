/*
 * Launches the NPC upward halfway through the sound, then 0.75 seconds later despawns it and
 * spawns a confetti effect where its behaviour transform stood. Nothing is restored on reset.
 */
using System.Collections;
using ModThatIsNotMod;
using ModThatIsNotMod.Nullables;
using StressLevelZero.AI;
using StressLevelZero.Pool;
using UnityEngine;

namespace SyringeRewrite.Effects
{
    internal class Firework : BaseEffect
    {
        public override string Name => "Firework";
        public override Color Color => new Color32(68, 118, 177, 255);

        public override IEnumerator Run(AIBrain brain)
        {
            yield return new WaitForSeconds(SoundEffect.length / 2);
            // The upward speed equals the first rigidbody's mass: a mass of 40 passes (0, 40, 0)
            // to SetVelocity.
            brain.SetVelocity(Vector3.up * brain._rigidbodies[0].mass); // too lazy to do all the rigid bodies :kek:
            yield return new WaitForSeconds(0.75f);
            NullableMethodExtensions.Despawn(brain.poolee, false, Color.blue);
            GlobalPool.Spawn("Confetti Poof Ball", brain.behaviour.transform.position, Quaternion.identity);
        }

        public override void RepairNPC(AIBrain brain) {}
    }
}
