/*
 * Tells whether the user must accept conditions, and sends the user's acceptance asynchronously
 * with a bool outcome.
 */
using BrineNex.Mobile.Entities;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using BrineNex.Mobile.Communications;

namespace BrineNex.Mobile.Core.Services
{
    public interface IPrivacyUserService
    {
        bool UserMustAcceptConditions();

        Task<bool> SendUserAcceptedConditions();
    }
}
