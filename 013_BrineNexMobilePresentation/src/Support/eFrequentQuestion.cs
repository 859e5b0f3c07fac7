namespace BrineNex.Mobile.Presentation.Support
{
    /// <summary>
    /// Values start at 1; keep the numbers stable if they are stored or mapped.
    /// </summary>
    public enum eFrequentQuestion: int
    {
        Question1 = 1,
        Question2 = 2,
        Question3 = 3,
        Question4 = 4,
        Question5 = 5
    }
}
