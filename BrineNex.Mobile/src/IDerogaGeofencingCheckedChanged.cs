/*
 * Handles a numbered zone's checked state change and asynchronously returns a boolean result.
 */
using System.Threading.Tasks;

namespace BrineNex.Mobile
{
  public interface IDerogaGeofencingCheckedChanged
  {
    Task<bool> OnCheckChange(int zoneNumber, bool isChecked);
  }
}
