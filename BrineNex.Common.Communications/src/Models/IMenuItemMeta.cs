using System.Collections.Generic;

namespace BrineNex.Common.Communications.Models
{
    /// <summary>
    /// What a screen needs to know to edit a menu item: its bounds, step, decimals and, for an enum
    /// item, its options.
    /// </summary>
    public interface IMenuItemMeta
    {
        decimal MinValue { get; }

        decimal MaxValue { get; }

        decimal Step { get; }

        int Decimals { get; }

        Dictionary<int, string> Options { get; }
    }
}
