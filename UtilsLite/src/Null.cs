namespace UtilsLite
{
	/// <summary>
	/// The type of "no value": the result of a call that answers nothing, or a body that carries
	/// nothing. OfType gives the empty value of any type, for places that want a typed default.
	/// </summary>
	public sealed class Null
	{
		public static readonly Null Instance = new Null();

		private Null()
		{
		}

		public static T OfType<T>()
		{
			return default(T);
		}
	}
}
