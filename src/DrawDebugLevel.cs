/*
 * Bit flags that select debug drawing layers; combine them with OR, and All sets every bit.
 */
using System;

namespace MustEatBrains
{
    [Flags]
    public enum DrawDebugLevel : uint
    {
        None = 0,
        LivingEntities = 1,
        NonLivingEntities = 2,
        Directions = 4,
        FlipbookOutlines = 8,
        All = 0xFFFFFFFF
    }
}
