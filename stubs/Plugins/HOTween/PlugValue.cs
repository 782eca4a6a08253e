// Stand-in for the HOTween plug-in: interpolates a float, int, Vector2/3/4, Color or Quaternion value.
using System;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween.Plugins
{
    internal class PlugValue : ABSTweenPlugin
    {
        static readonly Type[] TYPES = { typeof(float), typeof(int), typeof(double), typeof(Vector2), typeof(Vector3), typeof(Vector4), typeof(Color) };

        float[] start_;
        float[] end_;
        bool slerp_;
        Quaternion startRotation_;
        Quaternion endRotation_;

        PlugValue(object target, MemberInfo member, object endValue, bool isRelative) : base(target, member, endValue, isRelative)
        {
        }

        // The plug-in for that member, or null (with a warning) when it can't be tweened.
        internal static PlugValue Create(object target, string name, object endValue, bool isRelative)
        {
            MemberInfo member = FindMember(target.GetType(), name);
            if (member == null)
            {
                Debug.LogWarning("HOTween: " + target.GetType().Name + " has no field or property \"" + name + "\"");
                return null;
            }
            PlugValue plug = new PlugValue(target, member, endValue, isRelative);
            if (!CanTween(plug.ValueType, endValue))
            {
                Debug.LogWarning("HOTween: can't tween " + name + " of " + target.GetType().Name + " to " + endValue);
                return null;
            }
            return plug;
        }

        internal override void Startup(bool isFrom)
        {
            object current = GetValue();
            // A Quaternion end value is slerped here; HOTween's own quaternion plug-in tweens
            // Euler angles instead.
            if (endValue_ is Quaternion q)
            {
                slerp_ = true;
                Quaternion now = (Quaternion)current;
                Quaternion given = isRelative_ ? now * q : q;
                startRotation_ = isFrom ? given : now;
                endRotation_ = isFrom ? now : given;
            }
            else
            {
                float[] now = current is Quaternion rotation ? Components(rotation.eulerAngles) : Components(current);
                float[] given = Components(endValue_);
                float[] value = (float[])now.Clone();
                for (int i = 0; i < Math.Min(value.Length, given.Length); i++)
                {
                    value[i] = isRelative_ ? now[i] + given[i] : given[i];
                }
                start_ = isFrom ? value : now;
                end_ = isFrom ? now : value;
                if (current is Quaternion && !isFrom && !isRelative_)
                {
                    // Euler angles read back in 0..360: turn the short way to the target.
                    for (int i = 0; i < 3; i++)
                    {
                        while (start_[i] - end_[i] > 180f)
                        {
                            start_[i] -= 360f;
                        }
                        while (end_[i] - start_[i] > 180f)
                        {
                            start_[i] += 360f;
                        }
                    }
                }
            }
            if (isFrom)
            {
                Apply(0f);
            }
        }

        internal override void Apply(float factor)
        {
            if (slerp_)
            {
                SetValue(Quaternion.Slerp(startRotation_, endRotation_, factor));
                return;
            }
            float[] c = new float[start_.Length];
            for (int i = 0; i < c.Length; i++)
            {
                c[i] = start_[i] + (end_[i] - start_[i]) * factor;
            }
            SetValue(FromComponents(ValueType, c));
        }

        static bool CanTween(Type type, object value)
        {
            if (type == typeof(Quaternion))
            {
                return value is Quaternion || value is Vector3;
            }
            return Array.IndexOf(TYPES, type) >= 0 && Components(value) != null;
        }

        static float[] Components(object value)
        {
            switch (value)
            {
                case float f:
                    return new[] { f };
                case int i:
                    return new[] { (float)i };
                case double d:
                    return new[] { (float)d };
                case Vector2 v:
                    return new[] { v.x, v.y };
                case Vector3 v:
                    return new[] { v.x, v.y, v.z };
                case Vector4 v:
                    return new[] { v.x, v.y, v.z, v.w };
                case Color c:
                    return new[] { c.r, c.g, c.b, c.a };
            }
            return null;
        }

        static object FromComponents(Type type, float[] c)
        {
            if (type == typeof(float))
            {
                return c[0];
            }
            if (type == typeof(int))
            {
                return (int)Math.Round(c[0]);
            }
            if (type == typeof(double))
            {
                return (double)c[0];
            }
            if (type == typeof(Vector2))
            {
                return new Vector2(c[0], c[1]);
            }
            if (type == typeof(Vector3))
            {
                return new Vector3(c[0], c[1], c[2]);
            }
            if (type == typeof(Vector4))
            {
                return new Vector4(c[0], c[1], c[2], c[3]);
            }
            if (type == typeof(Color))
            {
                return new Color(c[0], c[1], c[2], c[3]);
            }
            return Quaternion.Euler(c[0], c[1], c[2]);
        }
    }
}
