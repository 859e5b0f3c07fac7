namespace BrineNex.Mobile.Core.Services
{
	/// <summary>
	/// Marks the interfaces of the core services.
	/// </summary>
	public interface IService
	{
	}
}
