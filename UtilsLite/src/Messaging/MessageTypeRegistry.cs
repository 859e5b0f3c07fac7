/*
 * Keeps a two-way mapping between message types and their header strings, guarded by one lock.
 * Types are added one at a time or by scanning an assembly. Envelopes and the parser then
 * translate between body types and headers, so registration must happen before messages are
 * wrapped or parsed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UtilsLite.Extensions;
using UtilsLite.Diagnostics;

namespace UtilsLite.Messaging
{
   public static class MessageTypeRegistry
   {
      private static readonly Dictionary<string, Type> ms_map = new Dictionary<string, Type>();
      /// <summary>
      /// Kept in step with ms_map, and both are only touched while holding the lock on ms_map.
      /// </summary>
      private static readonly Dictionary<Type, string> ms_reverseMap = new Dictionary<Type, string>();

      public static void Register(Type type, Func<Type, string> headerProvider)
      {
         Check.That<PreCondition>()
            .WithId("710102000632")
            .IsNotNull(type);
         Check.That<PreCondition>()
            .WithId("710102000633")
            .IsNotNull(headerProvider);
         Check.That<PreCondition>()
            .WithId("710102000634")
            .IsTrue(type.IsClass);
         Check.That<PreCondition>()
            .WithId("710102000635")
            .IsTrue(type.IsSubclassOf(typeof(MessageBase)));
         lock (ms_map)
         {
            // The provider runs inside the lock, and Dictionary.Add throws ArgumentException if
            // the header or the type was registered before.
            string hdr = headerProvider(type);
            ms_map.Add(hdr, type);
            ms_reverseMap.Add(type, hdr);
         }
      }

      public static void Register<TMessage>(Func<Type, string> headerProvider)
         where TMessage : MessageBase
      {
         Register(typeof(TMessage), headerProvider);
      }

      public static void RegisterAssembly(Assembly assembly, Func<Type, string> headerProvider, Func<Type, bool> predicate = null)
      {
         Check.That<PreCondition>()
            .WithId("710102000636")
            .IsNotNull(assembly);
         // IsSubclassOf excludes MessageBase itself, and abstract types are skipped.
         var e = assembly.GetTypes().Where(t => !t.IsAbstract && t.IsSubclassOf(typeof(MessageBase)));
         if (predicate != null)
         {
            // The optional predicate only narrows the scan further.
            e = e.Where(predicate);
         }
         e.Each(t => Register(t, headerProvider));
      }

      public static System.Type TypeForHeader(string header)
      {
         Check.That<PreCondition>()
            .WithId("710102000637")
            .IsNotNullOrEmpty(header);
         lock (ms_map)
         {
            Type type;
            ms_map.TryGetValue(header, out type);
            // An unknown header leaves type null, which this postcondition reports.
            Check.That<PostCondition>()
               .WithId("710102000638")
               .IsNotNull(type);
            return type;
         }
      }

      public static string HeaderForType(Type type)
      {
         Check.That<PreCondition>()
            .WithId("710102000639")
            .IsNotNull(type);
         lock (ms_map)
         {
            string ret;
            ms_reverseMap.TryGetValue(type, out ret);
            // An unregistered type leaves ret null, which this postcondition reports.
            Check.That<PostCondition>()
               .WithId("710102000640")
               .IsNotNull(ret);
            return ret;
         }
      }
   }
}
