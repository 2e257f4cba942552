/*
 * Base for cat AI behaviours: it keeps the cat's transform, the AI type, the current state and one
 * DOTween sequence for the running state process. Ending an idle or walk process goes through
 * StopStateAILogic, which kills the sequence and resets the state to None.
 */
using UnityEngine;
using DG.Tweening;

public class BaseAILogic
{       
        protected TypeAI  TypeAILogic;
        protected StateAI State;

        protected Sequence ProcessOfStateTween;

        protected readonly Transform CatTransform; 

        protected BaseAILogic(Transform catTransform) => CatTransform = catTransform;

        public StateAI GetStateAI => State;
        public TypeAI GetTypeAI => TypeAILogic;

        /// <summary>
        /// Default delay before the next state change, a random value from 2 to 3 seconds.
        /// </summary>
        public virtual float GetTimeNextUpdate() => Random.Range(2f, 3f);

        public virtual void TryChangeState() {} 

        public virtual void StopStateAILogic()
        {
            if (ProcessOfStateTween != null) ProcessOfStateTween.Kill();
            // Nulling after Kill lets the null checks in the start methods skip a sequence that is
            // already gone.
            ProcessOfStateTween = null;
            State = StateAI.None;
        } 

        protected virtual void StartIdleProcess()
        {
            if(ProcessOfStateTween != null) ProcessOfStateTween.Kill();
        }

        protected virtual void EndIdleProcess()
        {
            StopStateAILogic();
        }

        protected virtual void StartWalkProcess()
        {
            if (ProcessOfStateTween != null) ProcessOfStateTween.Kill();
        }

        protected virtual void EndWalkProcess()
        {
            StopStateAILogic();
        }
}
