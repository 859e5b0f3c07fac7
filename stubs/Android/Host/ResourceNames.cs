// Stand-in host API (no Android counterpart): names of the app's resource ids, read by reflection
// over the nested classes of the app's own Resource class (found in the application's assembly).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Android.StandIn
{
    public static class ResourceNames
    {
        static Dictionary<string, Dictionary<int, string>> ms_byKind;

        static Dictionary<string, Dictionary<int, string>> _Load()
        {
            if (ms_byKind != null) return ms_byKind;
            var byKind = new Dictionary<string, Dictionary<int, string>>();
            Assembly appAssembly = Android.App.Application.Context?.GetType().Assembly;
            Type resource = appAssembly?.GetTypes().FirstOrDefault(t => t.Name == "Resource" && !t.IsNested);
            // The app's own ids first, then the platform's (android:id/content...).
            foreach (Type kind in (resource?.GetNestedTypes() ?? Type.EmptyTypes).Concat(typeof(Android.Resource).GetNestedTypes()))
            {
                if (!byKind.TryGetValue(kind.Name, out var names)) byKind[kind.Name] = names = new Dictionary<int, string>();
                foreach (PropertyInfo p in kind.GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.PropertyType == typeof(int)))
                    names.TryAdd((int)p.GetValue(null), p.Name);
                foreach (FieldInfo f in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                    names.TryAdd((int)f.GetValue(null), f.Name);
            }
            return resource == null ? byKind : ms_byKind = byKind;
        }

        /// <summary>The name of the id in the given kind (String, Id, Layout...), else in any kind, else the number.</summary>
        public static string NameOf(int id, string kind = null)
        {
            var byKind = _Load();
            if (kind != null && byKind.TryGetValue(kind, out var names) && names.TryGetValue(id, out var name)) return name;
            foreach (var n in byKind.Values)
                if (n.TryGetValue(id, out name)) return name;
            return id.ToString();
        }

        /// <summary>The id of a name in the given kind (e.g. "Id"), or 0.</summary>
        public static int IdOf(string name, string kind = "Id")
        {
            if (_Load().TryGetValue(kind, out var names))
                foreach (var kv in names) if (kv.Value == name) return kv.Key;
            return 0;
        }
    }
}
