/*
 * Stores commands keyed by their Id so view models can look them up and enumerate them. Register
 * adds through Dictionary.Add, so a second command with the same Id throws ArgumentException, and
 * the indexer throws KeyNotFoundException for an Id never registered.
 */
using System.Collections;
using System.Collections.Generic;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Presentation
{
	/// <summary>
	/// Die Datenstruktur um Befehlsobjekten für UI-Elemente abzulegen.
	/// </summary>
	public class CommandRegistry <TCmdId> : IEnumerable <ICommand<TCmdId>>
	{
		#region Public Methods

		public void Register(ICommand<TCmdId> command)
		{
			Check.That <PreCondition>()
					.WithId("710201001125").IsNotNull(command);
			m_cmdMap.Add(command.Id, command);
		}

		public ICommand<TCmdId> this[TCmdId id] => m_cmdMap[id];

		public IEnumerator <ICommand<TCmdId>> GetEnumerator()
		{
			return m_cmdMap.Values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion Public Methods

		#region Fields

		private readonly Dictionary <TCmdId, ICommand<TCmdId>> m_cmdMap = new Dictionary <TCmdId, ICommand<TCmdId>>();

		#endregion Fields
	}
}
