/*
 * Uploads the app's log files as one cancellable call that returns only success or failure.
 */
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;

namespace BrineNex.Mobile.Core.Services
{
	public interface IDiagnosticService
	{
		Task<IResultInfo<Null>> UploadLogFiles(CancellationToken cancellationToken);
	}
}
