using System.Collections.Generic;
using UtilsLite;

namespace BrineNex.Mobile.Presentation.Heating.JsModels
{
    /// <summary>
    /// classe di definizione per colorazione per temperatura di un componente su android
    /// </summary>
    public class ColorByTempItemModel : ICloneable
    {
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="lowerTemp"></param>
        /// <param name="upperTemp"></param>
        /// <param name="hexColor"></param>
        public ColorByTempItemModel(int lowerTemp, int upperTemp, string hexColor)
        {
            // Bounds are stored before the swap check so it can compare the two properties.
            LowerTemp = lowerTemp;
            UpperTemp = upperTemp;

            //bisogna scambiare se i valori sono invetiti
            if (LowerTemp > UpperTemp)
            {
                var swap = LowerTemp;
                LowerTemp = UpperTemp;
                UpperTemp = swap;
            }
            HexColor = hexColor;
        }

        /// <summary>
        /// temperatura minima ammessa per la temperatura di colorazione (inclusa)
        /// </summary>
        public int LowerTemp
        {
            get;
        }

        /// <summary>
        /// temperatura massima ammessa per la temperatura di colorazione (esclusa)
        /// </summary>
        public int UpperTemp
        {
            get;
        }

        /// <summary>
        /// colorazione in RGB
        /// </summary>
        public string HexColor
        {
            get;
        }

        /// <summary>
        /// creazione di un clone
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Goes through the constructor again; bounds are already ordered, so no swap happens.
            return new ColorByTempItemModel(this.LowerTemp, this.UpperTemp, this.HexColor);
        }

        /// <summary>
        /// contiene una determianta temperatura
        /// </summary>
        /// <param name="temperature"></param>
        /// <returns></returns>
        public bool IsContained(decimal temperature)
        {
            // Lower bound is inclusive and upper bound exclusive, with 0.001 as the tolerance; for
            // the band 18 to 22, 21.999 is inside and 21.9995 is not.
            return temperature >= LowerTemp && temperature <= NotInclusiveUpperTemp();
        }

        /// <summary>
        /// torna la UpperTemperarature non considerarta
        /// </summary>
        /// <returns></returns>
        public decimal NotInclusiveUpperTemp()
        {
            // Example: an UpperTemp of 22 gives 21.999.
            return UpperTemp - 0.001m;
        }
        
        /// <summary>
        /// Converte nella struttura [Lower, Upper, HexColor] serializabile bene in JSON
        /// </summary>
        /// <returns></returns>
        public List<object> ToArray()
        { 
            // Order is lower, upper, colour; the JSON side reads the values by position.
            return new List<object>(3) { this.LowerTemp, this.UpperTemp, this.HexColor };
        }
    }
}
