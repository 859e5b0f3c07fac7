/*
 * Gives an operation a read-only string tag.
 */
#region Imports

#endregion

namespace BrineNex.Mobile.Core.Operations {
    public interface ITaggableOperation {
        string Tag { get; }
    }
}
