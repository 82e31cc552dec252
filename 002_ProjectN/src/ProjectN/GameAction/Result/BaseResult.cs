/*
 * Empty common base so any action result fits BaseAction's ExtraResult.
 */
namespace ProjectN.GameAction.Result
{
    public class BaseResult
    {
    }
}
