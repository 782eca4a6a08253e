// Stand-in for the HOTween plug-in: reaches the named field or property that a tween moves.
using System;
using System.Reflection;

namespace Holoville.HOTween.Plugins.Core
{
    internal abstract class ABSTweenPlugin
    {
        const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        protected readonly object target_;
        protected readonly object endValue_;
        protected readonly bool isRelative_;
        readonly PropertyInfo property_;
        readonly FieldInfo field_;

        protected ABSTweenPlugin(object target, MemberInfo member, object endValue, bool isRelative)
        {
            target_ = target;
            endValue_ = endValue;
            isRelative_ = isRelative;
            property_ = member as PropertyInfo;
            field_ = member as FieldInfo;
        }

        protected Type ValueType
        {
            get { return property_ != null ? property_.PropertyType : field_.FieldType; }
        }

        protected object GetValue()
        {
            return property_ != null ? property_.GetValue(target_) : field_.GetValue(target_);
        }

        protected void SetValue(object value)
        {
            if (property_ != null)
            {
                property_.SetValue(target_, value);
            }
            else
            {
                field_.SetValue(target_, value);
            }
        }

        // The readable and writable property, or else the field, of that name on the type or a base.
        internal static MemberInfo FindMember(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo p = Array.Find(t.GetProperties(FLAGS), x => x.Name == name && x.CanRead && x.CanWrite && x.GetIndexParameters().Length == 0);
                if (p != null)
                {
                    return p;
                }
                FieldInfo f = t.GetField(name, FLAGS);
                if (f != null && !f.IsInitOnly)
                {
                    return f;
                }
            }
            return null;
        }

        // Reads the start value; a From tween also sets the target to it at once.
        internal abstract void Startup(bool isFrom);

        // Sets the value that lies that part of the way from start to end (beyond 0..1 for overshooting eases).
        internal abstract void Apply(float factor);
    }
}
