// Stand-in for the drill engine's shared library (WeEngine), written from its callers.
namespace WeEngine.Enum
{
    /// <summary>
    /// How a behaviour scores. 0 is left for "unknown", which the scene import returns when a name
    /// does not parse.
    /// </summary>
    public enum BehaviorScoreType
    {
        /// <summary>正向行为(加分)</summary>
        Normal = 1,

        /// <summary>负向行为(减分)</summary>
        Negative = 2,

        /// <summary>关键性负向行为（0分）</summary>
        ImportantNegative = 3
    }
}
