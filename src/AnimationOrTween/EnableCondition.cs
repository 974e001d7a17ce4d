/*
 * Two-value choice between doing nothing and enabling, then playing.
 */
namespace AnimationOrTween
{
    public enum EnableCondition
    {
        DoNothing,
        EnableThenPlay,
    }
}
