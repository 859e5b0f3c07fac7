/*
 * Supplies access to the app's database through a single property.
 */
using BrineNex.Mobile.Entities.Repos;

namespace BrineNex.Mobile.Infrastructure
{
  public interface IDatabaseProvider
  {
    IDatabase Database { get; }
  }
}
