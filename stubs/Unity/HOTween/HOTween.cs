// Stand-in for the HOTween library: tweens that move public float fields or properties by
// reflection, advanced each frame by a behaviour the library keeps; a sequence plays its tweens
// one after another.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
    public enum EaseType
    {
        EaseOutQuint,
        EaseInQuint
    }

    public static class HOTween
    {
        // The steps being played; each gets the frame's time and says when it is done.
        internal static readonly List<Func<float, bool>> Playing = new List<Func<float, bool>>();
        private static TweenRunner runner;

        // The tween plays at once, unless it is appended to a sequence.
        public static Tweener To(object target, float duration, TweenParms p)
        {
            Tweener tweener = new Tweener(target, duration, p);
            Play(tweener.Step);
            return tweener;
        }

        internal static void Play(Func<float, bool> step)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("HOTween");
                runner = go.AddComponent<TweenRunner>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }

            Playing.Add(step);
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        private void Update()
        {
            foreach (Func<float, bool> step in HOTween.Playing.ToArray())
            {
                if (step(Time.deltaTime))
                {
                    HOTween.Playing.Remove(step);
                }
            }
        }
    }

    public class TweenParms
    {
        internal readonly List<string> names = new List<string>();
        internal readonly List<float> ends = new List<float>();
        internal readonly List<bool> relatives = new List<bool>();
        internal EaseType ease;

        public TweenParms Prop(string name, float endValue, bool isRelative)
        {
            names.Add(name);
            ends.Add(endValue);
            relatives.Add(isRelative);
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            ease = easeType;
            return this;
        }
    }

    public class Tweener
    {
        private readonly object target;
        private readonly float duration;
        private readonly TweenParms parms;
        private float[] starts;
        private float elapsed;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            this.target = target;
            this.duration = duration;
            this.parms = parms;
        }

        // Moves the values on by dt; true once they reach their ends.
        internal bool Step(float dt)
        {
            if (starts == null)
            {
                starts = new float[parms.names.Count];
                for (int i = 0; i < starts.Length; i++)
                {
                    starts[i] = (float)Member(parms.names[i], null);
                }
            }

            elapsed += dt;
            float t = duration > 0f ? Math.Min(elapsed / duration, 1f) : 1f;
            float eased = parms.ease == EaseType.EaseInQuint ? t * t * t * t * t : 1f - (1f - t) * (1f - t) * (1f - t) * (1f - t) * (1f - t);
            for (int i = 0; i < starts.Length; i++)
            {
                float end = parms.relatives[i] ? starts[i] + parms.ends[i] : parms.ends[i];
                Member(parms.names[i], t < 1f ? starts[i] + (end - starts[i]) * eased : end);
            }

            return t >= 1f;
        }

        // Reads the named field or property, or writes it when a value is given.
        private object Member(string name, object value)
        {
            FieldInfo field = target.GetType().GetField(name);
            PropertyInfo property = field == null ? target.GetType().GetProperty(name) : null;
            if (value != null)
            {
                if (field != null)
                {
                    field.SetValue(target, value);
                }
                else
                {
                    property.SetValue(target, value);
                }
            }

            return field != null ? field.GetValue(target) : property.GetValue(target);
        }
    }

    public class Sequence
    {
        private readonly List<Tweener> tweens = new List<Tweener>();

        // The tween stops playing on its own and waits its turn here.
        public void Append(Tweener tweener)
        {
            HOTween.Playing.Remove(tweener.Step);
            tweens.Add(tweener);
        }

        public void Play()
        {
            HOTween.Play(Step);
        }

        // The sequence stops where it is and plays no more.
        public void Kill()
        {
            HOTween.Playing.Remove(Step);
        }

        private bool Step(float dt)
        {
            if (tweens.Count > 0 && tweens[0].Step(dt))
            {
                tweens.RemoveAt(0);
            }

            return tweens.Count == 0;
        }
    }
}
