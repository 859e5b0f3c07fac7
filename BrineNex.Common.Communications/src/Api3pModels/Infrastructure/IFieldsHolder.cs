namespace BrineNex.Common.Communications.Api3pModels.Infrastructure
{
    /// <summary>
    /// Marks a model whose properties are the fields of one element exposed by the API.
    /// </summary>
    public interface IFieldsHolder
    {
    }
}
