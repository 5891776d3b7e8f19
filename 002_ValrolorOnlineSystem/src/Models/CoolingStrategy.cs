/*
 * Pairs an error flag with a message text for reporting a failure.
 */
namespace ZalraTro.Models;

public class CoolingStrategy
{
    public bool HasError { get; set; }
    public string ErrorMessage { get; set; }
}
