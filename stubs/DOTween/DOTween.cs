// Stand-in for DOTween (DG.Tweening): the shortcut SpriteRenderer.DOFade and the Tweener it returns.
// As in DOTween, tweens are run by a "[DOTween]" object kept across scenes: a tween starts on the
// next frame from the value the target has then, moves in game time with DOTween's default ease
// (OutQuad), sets the value every frame and is dropped when done or when its target is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal abstract bool Step(float deltaTime);
    }

    public class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly Func<float> getter;
        readonly Action<float> setter;
        readonly float endValue, duration;
        float startValue, elapsed;
        bool started;

        internal Tweener(UnityEngine.Object target, Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            TweenRunner.Add(this);
        }

        /// <summary>Moves the tween on; false once it is finished or its target is gone.</summary>
        internal override bool Step(float deltaTime)
        {
            if (!target) return false;
            if (!started)
            {
                started = true;
                startValue = getter();
            }
            else elapsed += deltaTime;
            float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
            float eased = t * (2f - t);
            setter(startValue + (endValue - startValue) * eased);
            return t < 1f;
        }
    }

    /// <summary>The hidden object that runs all tweens in its Update.</summary>
    internal class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;
        static List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (!instance)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            tweens.Add(tween);
        }

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
                if (!t.Step(Time.deltaTime)) tweens.Remove(t);
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Fades the sprite's colour alpha to endValue over duration seconds.</summary>
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return new Tweener(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration);
        }
    }
}
