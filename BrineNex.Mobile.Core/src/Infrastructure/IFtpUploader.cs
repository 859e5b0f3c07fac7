/*
 * Uploads a set of files, given by path, asynchronously. It uses the connection settings in an
 * FtpSetupDTO and returns only success or failure.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using UtilsLite;

namespace BrineNex.Mobile.Core.Infrastructure
{
	public interface IFtpUploader
	{
		Task<IResultInfo<Null>> UploadFiles(IEnumerable<string> filePaths, FtpSetupDTO ftpSetup, CancellationToken cancellationToken);
	}
}
