// Stands in for MelonLoader: the mod's base class and attributes, the loader that starts a mod, its logger and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using HarmonyLib;
using UnityEngine;

namespace MelonLoader
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class MelonInfoAttribute : Attribute
    {
        public readonly Type SystemType;
        public readonly string Name;

        public MelonInfoAttribute(Type type, string name, string version, string author, string downloadLink = null)
        {
            SystemType = type;
            Name = name;
        }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public class MelonGameAttribute : Attribute
    {
        public MelonGameAttribute(string developer, string name) {}
    }

    public class MelonLogger
    {
        private readonly string name;

        internal MelonLogger(string name)
        {
            this.name = name;
        }

        public void Msg(string text) => Console.WriteLine("[" + name + "] " + text);
    }

    public abstract class MelonMod
    {
        public MelonLogger LoggerInstance { get; internal set; }
        public Harmony HarmonyInstance { get; internal set; }
        public Assembly Assembly { get; internal set; }

        public virtual void OnApplicationStart() {}
    }

    public static class MelonHandler
    {
        public static MelonMod LoadMod(Assembly assembly)
        {
            MelonInfoAttribute info = assembly.GetCustomAttribute<MelonInfoAttribute>();
            MelonMod mod = (MelonMod)Activator.CreateInstance(info.SystemType);
            mod.LoggerInstance = new MelonLogger(info.Name);
            mod.HarmonyInstance = new Harmony(info.Name);
            mod.Assembly = assembly;
            mod.OnApplicationStart();
            return mod;
        }
    }

    public static class HarmonyExtensions
    {
        public static HarmonyMethod ToNewHarmonyMethod(this MethodInfo method) => new HarmonyMethod(method);
    }

    public static class MelonCoroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        public static object Start(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { routine = routine };
            running.Add(coroutine);
            Resume(coroutine);
            return coroutine;
        }

        public static void Stop(object coroutine) => running.Remove((Coroutine)coroutine);

        internal static void Step()
        {
            foreach (Coroutine coroutine in running.ToArray())
                if (running.Contains(coroutine) && (coroutine.wait -= Time.deltaTime) <= 0)
                    Resume(coroutine);
        }

        private static void Resume(Coroutine coroutine)
        {
            if (coroutine.routine.MoveNext())
                coroutine.wait = (coroutine.routine.Current as WaitForSeconds)?.seconds ?? 0;
            else
                running.Remove(coroutine);
        }
    }
}
