namespace MeldeRix.View.Controls.PageTransition
{
    /// <summary>
    /// Fade is value 0, so it is the default when no transition type is set.
    /// </summary>
    public enum PageTransitionType
    {
        Fade,
        Slide,
        SlideAndFade,
        Grow,
        GrowAndFade,
        Flip,
        FlipAndFade,
        Spin,
        SpinAndFade
    }
}
