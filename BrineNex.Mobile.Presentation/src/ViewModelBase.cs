/*
 * Base for view models, in which each instance owns its own CommandRegistry, exposed as Commands,
 * which subclasses fill; ChartViewModel does this in its constructor. Each subclass supplies its
 * own Refresh.
 */
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Presentation
{
	/// <summary>Basisklasse jeden View-Modellobjektes für Portable Code.</summary>
	public abstract class ViewModelBase<TCmdId> : DiagnosableObject, IViewModel <TCmdId>
	{
		private readonly CommandRegistry <TCmdId> m_cmdRegistry = new CommandRegistry <TCmdId>();

		public abstract void Refresh();

		public CommandRegistry <TCmdId> Commands => m_cmdRegistry;
	}
}
