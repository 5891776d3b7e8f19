/*
 * A byte id with a display name; the strategy view model lists three.
 */
namespace ZalraTro.Models
{
public class StrategyMode
{
    public byte Id { get; set; }
    public string Name { get; set; }
}
}
