/*
 * Marks an operation with the eProgId of the time program it concerns.
 */
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Core.Operations
{
    public interface ITimeProgOperation
    {
        eProgId ProgId { get; }
    }
}
