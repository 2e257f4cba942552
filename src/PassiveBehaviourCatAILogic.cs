/*
 * Passive cat AI that picks a random state and ends it after a 1 to 3 second delay, which returns
 * the state to None.
 */
using UnityEngine;
using DG.Tweening;

public class PassiveBehaviourCatAILogic: BaseAILogic
{
        public PassiveBehaviourCatAILogic(Transform catTransform): base (catTransform) => TypeAILogic = TypeAI.PassiveBehaviour;
        
        public override void TryChangeState()
        {
            base.TryChangeState();
            // Random.Range with integers excludes the upper bound, so this yields 1 or 2.
            State = (StateAI)Random.Range(1,3);
            if (State == StateAI.Idle) StartIdleProcess();
            else StartIdleProcess();
        }

        protected override void StartIdleProcess()
        {
            ProcessOfStateTween = DOTween.Sequence();
            ProcessOfStateTween.Append(DOVirtual.DelayedCall(Random.Range(1f, 3f), EndIdleProcess));
        }

        protected override void StartWalkProcess()
        {

        }

        /// <summary>
        /// Returns float.MaxValue in place of the base 2 to 3 second delay.
        /// </summary>
        public override float GetTimeNextUpdate() => float.MaxValue;
}
