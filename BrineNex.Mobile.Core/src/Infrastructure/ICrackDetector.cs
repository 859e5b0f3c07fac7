/*
 * Reports whether the device appears cracked and lists the symptoms behind that verdict.
 */
using System.Collections.Generic;

namespace BrineNex.Mobile.Core.Infrastructure {
	public interface ICrackDetector {
		bool IsCracked();
		IEnumerable<string> CrackSymptoms();
	}
}
