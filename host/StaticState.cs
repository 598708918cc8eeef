// Host program: puts the scripts' static fields back to their values at the first launch, as a
// new Unity process would have them (collections and arrays refilled in place, other fields reset).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Host
{
    /// <summary>
    /// The first Reset records every static field of the game's types; each later Reset writes
    /// those values back.
    /// </summary>
    internal static class StaticState
    {
        /// <summary>
        /// Value is the object the field held at recording time; Items is a copy of that object's
        /// contents, or null when it is not a list, array or dictionary.
        /// </summary>
        private sealed class Entry
        {
            public FieldInfo Field;
            public object Value;
            public List<object> Items;
        }

        /// <summary>
        /// Null until the first Reset, which takes the snapshot.
        /// </summary>
        private static List<Entry> first;

        /// <summary>
        /// The first call only records, so whatever the statics hold at that moment becomes the
        /// state that later calls restore.
        /// </summary>
        public static void Reset()
        {
            if (first == null)
            {
                first = Take();
                return;
            }
            foreach (Entry entry in first)
            {
                Restore(entry);
            }
        }

        private static List<Entry> Take()
        {
            List<Entry> entries = new List<Entry>();
            // Each class constructor is run before its fields are read, so static initialisers
            // have already set the recorded values.
            foreach (Type type in typeof(GridController).Assembly.GetTypes().Where(IsPlain))
            {
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                // DeclaredOnly reads each field once, in the type that declares it; constants are
                // skipped because they cannot change.
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsLiteral)
                    {
                        object value = field.GetValue(null);
                        entries.Add(new Entry { Field = field, Value = value, Items = Items(value) });
                    }
                }
            }
            return entries;
        }

        /// <summary>
        /// Open generic types are skipped because their statics cannot be read without type
        /// arguments, and so are compiler-generated types.
        /// </summary>
        private static bool IsPlain(Type type)
        {
            return !type.ContainsGenericParameters && !type.Name.Contains('<') && !type.IsDefined(typeof(CompilerGeneratedAttribute), false);
        }

        private static List<object> Items(object value)
        {
            // A dictionary is checked first and copied as DictionaryEntry pairs. Arrays count as
            // IList, so they are copied item by item.
            IDictionary dictionary = value as IDictionary;
            if (dictionary != null)
            {
                return dictionary.Cast<DictionaryEntry>().Cast<object>().ToList();
            }
            IList list = value as IList;
            return list == null ? null : list.Cast<object>().ToList();
        }

        /// <summary>
        /// The recorded collection object is refilled in place, so any code still holding it sees
        /// the first-launch contents. The field is then pointed back at that object, which also
        /// resets plain values and collections the game replaced.
        /// </summary>
        private static void Restore(Entry entry)
        {
            Array array = entry.Value as Array;
            IDictionary dictionary = entry.Value as IDictionary;
            IList list = entry.Value as IList;
            if (array != null)
            {
                // An array cannot change length, so each recorded slot is written back by index.
                for (int i = 0; i < entry.Items.Count; i++)
                {
                    array.SetValue(entry.Items[i], i);
                }
            }
            else if (dictionary != null)
            {
                dictionary.Clear();
                foreach (DictionaryEntry pair in entry.Items)
                {
                    dictionary.Add(pair.Key, pair.Value);
                }
            }
            else if (list != null)
            {
                list.Clear();
                foreach (object item in entry.Items)
                {
                    list.Add(item);
                }
            }
            // A readonly field cannot be reassigned, so only its contents, refilled above, are
            // restored.
            if (!entry.Field.IsInitOnly)
            {
                entry.Field.SetValue(null, entry.Value);
            }
        }
    }
}
