/*
 * An edible pipe held in place by a FixedJoint found on start. Being held or moved destroys that
 * joint and, when a drain is set, clears the pipe from it.
 */
using UnityEngine;
using Homebrew;

namespace WELVEREN
{
    public class SinkPipe : Edible
    {
        [Foldout("Sink Pipe Properties", false)]
        public SinkDrain mySinkDrain;
        protected override void Start()
        {
            base.Start();

            holdJoint = GetComponent<FixedJoint>();
        }

        protected override void EnterHeldState()
        {
            base.EnterHeldState();

            DestroyJoint();
            if (mySinkDrain)
            {
                mySinkDrain.SetSinkPipe(null);
            }

        }
        protected override void EnterBeingMovedState()
        {
            base.EnterBeingMovedState();
            DestroyJoint();
            if (mySinkDrain)
            {
                mySinkDrain.SetSinkPipe(null);
            }
        }

        public void DestroyJoint()
        {
            // Does nothing once the joint is gone, so later grabs only clear the drain link.
            if (holdJoint)
            {
                Destroy(holdJoint);
            }
        }
    }
}
