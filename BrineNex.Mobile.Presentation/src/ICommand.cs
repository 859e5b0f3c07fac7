/*
 * Command contract with an enabled check and a cancellable execute taking free-form arguments; the
 * generic form adds a typed id.
 */
namespace BrineNex.Mobile.Presentation
{
    public interface ICommand
    {
        bool IsEnabled();

        void Execute(System.Threading.CancellationToken cancellationToken, params object[] args);
    }

    public interface ICommand<out TCmdId> : ICommand
    {
        TCmdId Id { get; }
    }
}
