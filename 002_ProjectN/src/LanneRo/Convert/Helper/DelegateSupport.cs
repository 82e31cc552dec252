using System.Reflection;

namespace LanneRo.Convert.Helper
{
    public class DelegateSupport
    {
        /// <summary>
        /// Calls the method on target with args, whatever its visibility.
        /// </summary>
        public static object FastInvoke(MethodInfo method, object target, object[] args)
        {
            return method.Invoke(target, args);
        }
    }
}
