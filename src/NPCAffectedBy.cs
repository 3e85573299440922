/*
 * Per-NPC record that Core adds on the first effective syringe: the reset event holding undo
 * actions, the ids of effects currently applied, and a snapshot of every child ConfigurableJoint,
 * taken in Start, for BoneBreaker to restore.
 */
using System.Collections.Generic;
using StressLevelZero.AI;
using UnityEngine;
using UnityEngine.Events;
using UnhollowerBaseLib;
using IntPtr = System.IntPtr;

namespace SyringeRewrite
{
    public class NPCAffectedBy : MonoBehaviour
    {
        /// <summary>
        /// Injected Il2Cpp types need this pointer constructor; Core registers the type before any
        /// instance is added.
        /// </summary>
        public NPCAffectedBy(IntPtr ptr) : base(ptr) {}

        public struct JointInfo
        {
            public SoftJointLimit linearLimit;
            public ConfigurableJointMotion xMotion;
            public ConfigurableJointMotion yMotion;
            public ConfigurableJointMotion zMotion;
            public ConfigurableJointMotion angularXMotion;
            public ConfigurableJointMotion angularZMotion;
            public ConfigurableJointMotion angularYMotion;
        }

        public UnityEvent OnResetNPC = new UnityEvent();
        /// <summary>
        /// Holds indices into Core's effect list; each one is removed when OnResetNPC fires.
        /// </summary>
        public List<int> affectedBy = new List<int>();
        public Dictionary<ConfigurableJoint, JointInfo> previousJointInfos = new Dictionary<ConfigurableJoint, JointInfo>();

        private void Start()
        {
            foreach (ConfigurableJoint joint in GetComponentsInChildren<ConfigurableJoint>())
            {
                JointInfo jointInfo = new JointInfo
                {
                    linearLimit = joint.linearLimit,
                    xMotion = joint.xMotion,
                    yMotion = joint.yMotion,
                    zMotion = joint.zMotion,
                    angularXMotion = joint.angularXMotion,
                    angularYMotion = joint.angularYMotion,
                    angularZMotion = joint.angularZMotion,
                };
                // Start runs once per component, so the snapshot is never refreshed and reflects
                // the joints as they were when the component first started.
                previousJointInfos.Add(joint, jointInfo);
            }
        }
    }
}
