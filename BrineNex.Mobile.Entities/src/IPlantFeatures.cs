namespace BrineNex.Mobile.Entities
{
    /// <summary>
    /// Feature flags of a plant.
    /// </summary>
    public interface IPlantFeatures
    {
    }
}
