/*
 * Checks that the static ApyKey keeps a trimmed key and refuses an empty one, keeping the previous
 * value. Because the key is shared static state, the original value is restored afterwards.
 */
using System;
using BrineNex.Mobile.Presentation.Places;
using Xunit;

namespace BrineNex.Tests.P013_Places
{
    public class PlacesSearchViewModelTests
    {
        [Fact]
        public void ApiKey_IsStoredTrimmed_AndABlankOneIsRefused()
        {
            var before = PlacesSearchViewModel.ApyKey;
            try
            {
                PlacesSearchViewModel.ApyKey = "  abc ";
                Assert.Equal("abc", PlacesSearchViewModel.ApyKey);
                Assert.ThrowsAny<Exception>(() => PlacesSearchViewModel.ApyKey = "");
                Assert.Equal("abc", PlacesSearchViewModel.ApyKey);
            }
            finally { PlacesSearchViewModel.ApyKey = before; }
        }
    }
}
