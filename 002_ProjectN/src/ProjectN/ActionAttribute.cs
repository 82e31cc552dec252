/*
 * Repeatable class attribute naming the BaseResult type an action hands back through ExtraResult,
 * e.g. AcceptCouponResult.
 */
using System;

namespace ProjectN
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ActionAttribute : Attribute
    {
        public Type ExtraResultType = null;

        public ActionAttribute(Type extraResultType = null)
        {
            this.ExtraResultType = extraResultType;
        }
    }
}
