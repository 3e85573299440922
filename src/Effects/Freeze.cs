/*
 * Only living NPCs are accepted. After the sound plus one second the puppet master is set to
 * Disabled mode and Frozen state; RepairNPC sets Active mode and Alive state, whatever they were
 * before.
 */
using System.Collections;
using StressLevelZero.AI;
using UnityEngine;

namespace SyringeRewrite.Effects
{
    internal class Freeze : BaseEffect
    {
        public override string Name => "Freeze";
        public override Color Color => new Color32(160, 219, 213, 255);
        
        /// <summary>
        /// Checked only at stab time, so an NPC that dies during the delay is still frozen.
        /// </summary>
        public override bool CanRun(AIBrain brain) => brain.puppetMaster.isAlive;

        public override IEnumerator Run(AIBrain brain)
        {
            yield return new WaitForSeconds(SoundEffect.length + 1);
            brain.puppetMaster.activeMode = PuppetMasta.PuppetMaster.Mode.Disabled;
            brain.puppetMaster.activeState = PuppetMasta.PuppetMaster.State.Frozen;
        }

        public override void RepairNPC(AIBrain brain)
        {
            brain.puppetMaster.activeMode = PuppetMasta.PuppetMaster.Mode.Active;
            brain.puppetMaster.activeState = PuppetMasta.PuppetMaster.State.Alive;
        }
    }
}
