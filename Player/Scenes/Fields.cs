/*
 * Assigns a field by name through reflection. It starts at the object's runtime type and climbs
 * its base types, because a private field declared in a base class is not returned when asking a
 * derived type. The first match wins; if nothing matches, it throws.
 */
using System;
using System.Reflection;

namespace Player
{
    /// <summary>Sets a component's private [SerializeField] field, as a scene file does.</summary>
    static class Fields
    {
        public static void Set(object target, string field, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null) { f.SetValue(target, value); return; }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }
    }
}
