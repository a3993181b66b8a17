/*
 * Value kinds for parameter items; DateItem marks date columns with Date.
 */
namespace SyraRa
{
    public enum Format
    {
        None = 0,
        Double = 1,
        Integer = 2,
        Time = 3,
        TimeValue = 4,
        Date = 5,
    }
}
