/*
 * Marker attribute with no state; the DTOs place it on their Id property.
 */
using System;

namespace BrineNex.Common.Communications.Api3pModels.Infrastructure
{
    public class KeyFieldAttribute : Attribute
    {
    }
}
