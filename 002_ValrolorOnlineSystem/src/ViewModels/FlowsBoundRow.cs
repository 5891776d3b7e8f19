/*
 * A plain row of three settable integers: Index, Min and Max.
 */
namespace ZalraTro.ViewModels
{
public class FlowsBoundRow
{
    public int Index { get; set; }
    public int Min { get; set; }
    public int Max { get; set; }
}
}
