/*
 * Writes each logged exception, with its stack trace text, to standard error.
 */
namespace TradingPlatform.BusinessLayer
{
    public class Loggers
    {
        public void Log(Exception exception) => Console.Error.WriteLine(exception);
    }
}
