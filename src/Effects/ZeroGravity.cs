/*
 * Turns gravity off for every rigidbody in the NPC's _rigidbodies after the sound plus one second;
 * RepairNPC turns it on for all of them, even ones that had it off before.
 */
using System.Collections;
using StressLevelZero.AI;
using UnityEngine;

namespace SyringeRewrite.Effects
{
    internal class ZeroGravity : BaseEffect
    {
        public override string Name => "ZeroGravity";
        public override Color Color => new Color32(132, 238, 179, 255);

        public override IEnumerator Run(AIBrain brain)
        {
            yield return new WaitForSeconds(SoundEffect.length + 1);
            foreach (Rigidbody rb in brain._rigidbodies)
                rb.useGravity = false;
        }

        public override void RepairNPC(AIBrain brain)
        {
            foreach (Rigidbody rb in brain._rigidbodies)
                rb.useGravity = true;
        }
    }
}
