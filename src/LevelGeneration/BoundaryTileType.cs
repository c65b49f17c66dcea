/*
 * Kinds of boundary tile, covering sides, convex and concave corners and their combinations; NONE
 * has the default underlying value 0 and SOLO has 14.
 */
namespace LevelGeneration
{
    public enum BoundaryTileType
    {
        NONE,
        SIDE,
        SIDE_DOUBLE,
        CORNER_CONVEX,
        END_CONVEX,
        CORNER_CONCAVE,
        CORNER_CONCAVE_AND_SIDEA,
        CORNER_CONCAVE_AND_SIDEB,
        CORNER_CONCAVE_AND_CONVEX,
        CONCAVE_DOUBLE,
        CONCAVE_DOUBLE_DIAGONALLY,
        CONCAVE_DOUBLE_AND_SIDE,
        CONCAVE_TRIPLE,
        CONCAVE_QUADRUPLE,
        SOLO
    }
}
