/*
 * Operations on a remote control request: asynchronous accept or reject, a never-show opt-out, and
 * details.
 */
using System.Threading.Tasks;
using UtilsLite;

namespace BrineNex.Mobile
{
  public interface IRemoteControlRequestManager
  {
    Task<IResultInfo<Null>> AcceptRequest();
    Task<IResultInfo<Null>> RejectRequest();
    void NeverShowRemoteControlRequests();
    void ShowRequestDetails();
  }
}
