namespace NorneLor
{
    /// <summary>The kinds of campaign image IconPopup shows (a number in the JSON).</summary>
    public enum ImageType
    {
        Vertical,
        Horizontal,
        VerticalGif,
        HorizontalGif
    }
}
