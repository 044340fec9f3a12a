// Stands in for small Unity-only package members src names: Sirenix.Utilities IsNullOrEmpty, Unity.Mathematics math.min, Unity.VisualScripting WaitForNextFrameUnit.
using System.Collections.Generic;

namespace Sirenix.Utilities
{
    public static class CollectionExtensions
    {
        public static bool IsNullOrEmpty<T>(this IList<T> list) => list is null || list.Count == 0;
    }
}

#pragma warning disable CS8981
namespace Unity.Mathematics
{
    public static class math
    {
        public static int min(int x, int y) => x < y ? x : y;
    }
}

namespace Unity.VisualScripting
{
    /// <summary>Yielded from a coroutine it waits one frame, as Unity treats any unknown yield value.</summary>
    public class WaitForNextFrameUnit { }
}
