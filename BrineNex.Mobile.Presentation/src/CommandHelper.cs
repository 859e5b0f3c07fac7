/*
 * Extension that checks a command is not null and casts it to the requested command type; a
 * command of another type throws InvalidCastException.
 */
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Presentation
{
	public static class CommandHelper
	{
		#region Public Methods

		public static TCommand Cast <TCommand>(this ICommand self) where TCommand : ICommand
		{
			Check.That <PreCondition>()
					.WithId("710201001124").IsNotNull(self);

			return (TCommand)self;
		}

		#endregion Public Methods
	}
}
