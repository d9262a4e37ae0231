// Stand-in for UnityEngine's Random (the engine is not here): a seedable generator (InitState/seed) behind Unity's calls.
namespace UnityEngine
{
    public static class Random
    {
        static int currentSeed = System.Environment.TickCount;
        static System.Random rng = new System.Random(currentSeed);

        public static void InitState(int seed) { currentSeed = seed; rng = new System.Random(seed); }
        public static int seed { get => currentSeed; set => InitState(value); }

        /// <summary>
        /// NextDouble stays below 1, so value and the float Range never reach their upper end,
        /// while Unity's include it.
        /// </summary>
        public static float value => (float)rng.NextDouble();
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) => min < max ? min + rng.Next(max - min) : min > max ? max + 1 + rng.Next(min - max) : min;
        public static Vector2 insideUnitCircle
        {
            get { var a = value * 2 * Mathf.PI; var r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); }
        }
    }
}
