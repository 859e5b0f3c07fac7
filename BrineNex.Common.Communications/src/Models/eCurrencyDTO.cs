/*
 * Currency codes as integers: Unknown is 0, Others is 1, and the named currencies run from 2 to 20
 * in this order.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eCurrencyDTO
    {
        Unknown = 0,
        Others = 1,
        USD = 2,
        ARS = 3,
        AUD = 4,
        BRL = 5,
        CNY = 6,
        CZK = 7,
        DKK = 8,
        EUR = 9,
        GBP = 10,
        HKD = 11,
        HUF = 12,
        INR = 13,
        JPY = 14,
        NOK = 15,
        NZD = 16,
        PLN = 17,
        RUB = 18,
        SEK = 19,
        TRY = 20,
    }
}
