/*
 * The kinds of deal ticket; DealTicket treats only Refuse as a refusal.
 */
namespace TradingPlatform.BusinessLayer
{
    public enum DealTicketType
    {
        Info,
        Warning,
        Refuse
    }
}
