/*
 * Resurrects the NPC through its puppet master after the sound plus one second; reset has nothing
 * to undo.
 */
using System.Collections;
using StressLevelZero.AI;
using UnityEngine;

namespace SyringeRewrite.Effects
{
    internal class Revival : BaseEffect
    {
        public override string Name => "Revival";
        public override Color Color => new Color32(132, 238, 179, 255);
        
        public override IEnumerator Run(AIBrain brain)
        {
            yield return new WaitForSeconds(SoundEffect.length + 1);
            brain.puppetMaster.Resurrect();
        }

        public override void RepairNPC(AIBrain brain) {}
    }
}
