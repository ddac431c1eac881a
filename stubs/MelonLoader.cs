// A plain stand-in for MelonLoader, the loader that loads the mod into the game.
using System;

namespace MelonLoader
{
    public abstract class MelonMod
    {
        public virtual void OnInitializeMelon()
        {
        }

        public virtual void OnDeinitializeMelon()
        {
        }
    }

    public static class MelonLogger
    {
        public static void Msg(string text) => Console.WriteLine(text);

        public static void Warning(string text) => Console.WriteLine($"[Warning] {text}");

        public static void Error(string text) => Console.WriteLine($"[Error] {text}");
    }
}
