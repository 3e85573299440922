/*
 * Loosens every ConfigurableJoint under the NPC after the injection sound plus one second, letting
 * limbs slide up to the linear limit and rotate freely. RepairNPC restores each joint from the
 * snapshot NPCAffectedBy takes in its Start.
 */
using System.Collections;
using System.Collections.Generic;
using StressLevelZero.AI;
using UnityEngine;

namespace SyringeRewrite.Effects
{
    internal class BoneBreaker : BaseEffect
    {
        public override string Name => "BoneBreaker";
        public override Color Color => new Color32(95, 74, 102, 255);

        public override IEnumerator Run(AIBrain brain)
        {
            // With a 2-second clip the change lands 3 seconds after the stab, which gives
            // NPCAffectedBy.Start, run in a later frame, time to record the original joint
            // settings.
            yield return new WaitForSeconds(SoundEffect.length + 1);
            // Only m_Limit is set; the other limit fields keep their default values.
            SoftJointLimit sjl = new SoftJointLimit
            {
                m_Limit = 1,
            };
            foreach (ConfigurableJoint joint in brain.GetComponentsInChildren<ConfigurableJoint>())
            {
                joint.linearLimit = sjl;
                joint.xMotion = ConfigurableJointMotion.Limited;
                joint.yMotion = ConfigurableJointMotion.Limited;
                joint.zMotion = ConfigurableJointMotion.Limited;
                joint.angularXMotion = ConfigurableJointMotion.Free;
                joint.angularYMotion = ConfigurableJointMotion.Free;
                joint.angularZMotion = ConfigurableJointMotion.Free;
            }
        }

        public override void RepairNPC(AIBrain brain)
        {
            NPCAffectedBy component = brain.GetComponent<NPCAffectedBy>();
            // Covers only joints present when the snapshot was taken; joints added later keep
            // their changed settings.
            foreach (KeyValuePair<ConfigurableJoint, NPCAffectedBy.JointInfo> pair in component.previousJointInfos)
            {
                pair.Key.linearLimit = pair.Value.linearLimit;
                pair.Key.xMotion = pair.Value.xMotion;
                pair.Key.yMotion = pair.Value.yMotion;
                pair.Key.zMotion = pair.Value.zMotion;
                pair.Key.angularXMotion = pair.Value.angularXMotion;
                pair.Key.angularYMotion = pair.Value.angularYMotion;
                pair.Key.angularZMotion = pair.Value.angularZMotion;
            }
        }
    }
}
