/*
 * Animation kinds for a pawn; None is 0, so it is also the enum's default value.
 */
namespace Types
{
    public enum PawnAnimationTypes
    {
        None,
        Walk,
        Idle,
        Applaud,
        Joy,
        Impatience,
        Angry
    }
}
