namespace BrineNex.Common.UnitOfMeasures
{
	////////////////////////////////////////////////////////

	public interface IBusValueConverter
	{
		////////////////////////////////////////////////////

		/// <summary>
		/// Converte un valore di unità di misura del sistema "metrico" nella forma di tipo <see cref="eMeasurementSystem"/>
		/// </summary>
		/// <param name="value">Il valore da convertire</param>
		/// <param name="system">Il sistema di misure verso il quale convertire</param>
		/// <param name="approx">Vero se bisogna approssimare</param>
		/// <param name="step">Lo step successivo</param>
		/// <returns>Il valore convertito</returns>
		int ToMeasurementSystem(int value, eMeasurementSystem system, bool approx, int? step);

		/// <summary>
		/// Converte un valore di unità di misura di tipo <see cref="eMeasurementSystem"/> nell'equivalente dell'unità di misura del sistema "metrico"
		/// </summary>
		/// <param name="value">Il valore da convertire</param>
		/// <param name="system">Il sistema di misure da dove arriva il valore da convertire</param>
		/// <param name="approx">Vero se bisogna approssimare</param>
		/// <param name="step">Lo step successivo</param>
		/// <returns>Il valore convertito</returns>
		int FromMeasurementSystem(int value, eMeasurementSystem system, bool approx, int? step);

		////////////////////////////////////////////////////
	}

	////////////////////////////////////////////////////////
}
