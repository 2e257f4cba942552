// Stand-in for DOTween's Sequence (DG.Tweening): a timeline of nested tweens and intervals.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public class Sequence : Tween
    {
        private readonly List<Tween> items = new List<Tween>();
        private readonly List<float> itemPositions = new List<float>();
        private float lastInsertTime;
        private float lastPosition;

        internal Sequence()
        {
            Ease = Ease.Linear;
            TweenRunner.Add(this);
        }

        public Sequence Append(Tween tween)
        {
            return Insert(Duration, tween);
        }

        public Sequence Join(Tween tween)
        {
            return Insert(lastInsertTime, tween);
        }

        public Sequence AppendInterval(float interval)
        {
            Duration += interval;
            return this;
        }

        /// <summary>
        /// Private here, unlike DOTween, where Insert(position, tween) is a public call; here only
        /// Append and Join reach it.
        /// </summary>
        private Sequence Insert(float position, Tween tween)
        {
            if (tween == null || !tween.Active || tween.SequenceParent != null || Started)
            {
                return this;
            }
            // A nested tween's delay becomes an interval before it; infinite loops play once.
            position += tween.Delay;
            tween.Delay = 0f;
            if (tween.Loops < 0)
            {
                tween.Loops = 1;
            }
            tween.SequenceParent = this;
            tween.AutoKill = false;
            lastInsertTime = position;
            items.Add(tween);
            itemPositions.Add(position);
            Duration = Math.Max(Duration, position + tween.FullDuration);
            return this;
        }

        internal override void Apply(int loop, float local, bool fireCallbacks)
        {
            float position = Duration > 0f ? Duration * EaseFunctions.Evaluate(Ease, local / Duration) : 0f;
            if (position < lastPosition)
            {
                // Going back (a restarted loop or a rewind): nested tweens return to their start, last first.
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    if (items[i].Active && items[i].Started)
                    {
                        items[i].Goto(0f, false);
                    }
                }
            }
            lastPosition = position;
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                if (!item.Active || itemPositions[i] > position || (item.Started && item.Completed))
                {
                    continue;
                }
                item.Goto(Math.Min(position - itemPositions[i], item.FullDuration), fireCallbacks);
                if (!Active || lastPosition != position)
                {
                    return;
                }
            }
        }

        internal override void OnKilled()
        {
            foreach (var item in items)
            {
                if (item.Active)
                {
                    item.MarkKilled();
                }
            }
        }
    }
}
