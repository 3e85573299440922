/*
 * Cures an NPC that has NPCAffectedBy by calling Core.HandleAISpawn halfway through the sound,
 * which undoes and stops every tracked effect, this one included. It stays off the affected list,
 * so it can be injected repeatedly.
 */
using System.Collections;
using StressLevelZero.AI;
using UnityEngine;

namespace SyringeRewrite.Effects
{
    internal class Vaccine : BaseEffect
    {
        public override string Name => "Vaccine";
        public override Color Color => new Color32(68, 118, 177, 255);

        public override bool AddToAffectedByList => false;

        public override bool CanRun(AIBrain brain) => brain.GetComponent<NPCAffectedBy>() != null;

        public override IEnumerator Run(AIBrain brain)
        {
            yield return new WaitForSeconds(SoundEffect.length / 2);
            Core.HandleAISpawn(brain);
        }

        public override void RepairNPC(AIBrain brain) {}
    }
}
