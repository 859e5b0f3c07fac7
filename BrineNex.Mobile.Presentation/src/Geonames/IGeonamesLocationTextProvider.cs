/*
 * Read-only message strings: one for each mandatory field (nickname, country, Admin1, Admin2,
 * city, address) and one each for unreachable internet, server error and aborted operation.
 */
namespace BrineNex.Mobile.Presentation.Geonames
{
    public interface IGeonamesLocationTextProvider
    {
        string NicknameIsMandatory { get; }

        string CountryIsMandatory { get; }

        string Admin1IsMandatory { get; }

        string Admin2IsMandatory { get; }

        string CityIsMandatory { get; }

        string AddressIsMandatory { get; }

        string InternetUnreachableError { get; }

        string ServerError { get; }

        string OperationAborted { get; }
    }
}
