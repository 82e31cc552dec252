/*
 * Describes one counter type: its category and a Limit, which is the maximum count for TODAY_LIMIT
 * and ACC_LIMIT, or the interval added to the mark time for TIME_LIMIT.
 */
using LanneRo;

namespace ProjectN
{
    namespace State
    {
        namespace SubState
        {
            namespace Data
            {
                public class CounterInfo
                {
                    public enum CounterCategorys
                    {
                        TIME_LIMIT,
                        TODAY_LIMIT,
                        ACC_LIMIT,
                    }

                    public CounterCategorys Category { get; set; }
                    public int Limit { get; set; }
                }
            }
        }
    }
}
